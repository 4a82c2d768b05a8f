// Stand-in for the workstation's DICOM writer: writes the values it is handed as text into the series folder.
using System;
using System.Collections.Generic;
using System.IO;
using NovelDBDefineNS;
using NovelLogManagementNS;
using NovelSPECTAcqDefineNS;

namespace NovelSPECTAcqDicomHelperNS
{
    public class NovelSPECTDICOMInfo
    {
        public RegisterDTO CurrentRegist;
        public string strAcqImagePath;
        public List<string> FrameInfoList;
        public List<string> ROIInfoList;
        public string strNM2CTRegistrationMatrix;
        public List<string> ImagePositionPatientList;
        public List<string> ImageOrientationPatient;
    }

    public class NovelSPECTSaveDICOMParamHelper
    {
        public static NovelSPECTSaveDICOMParamHelper Instance { get; } = new NovelSPECTSaveDICOMParamHelper();

        public bool SetSaveDICOMParam(NovelWholeBodyScanParam wholeBodyScanParam, NovelSPECTDICOMInfo info)
        {
            try
            {
                CheckInfoDTO checkInfo = null == info.CurrentRegist ? null : info.CurrentRegist.CheckInfo;
                Directory.CreateDirectory(info.strAcqImagePath);
                File.WriteAllLines(Path.Combine(info.strAcqImagePath, "DICOMParam.txt"), new string[]
                {
                    "OrganName=" + (null == checkInfo ? "" : checkInfo.OrganName),
                    "OperateDoctorName=" + (null == checkInfo ? "" : checkInfo.OperateDoctorName),
                    "SeriesName=" + wholeBodyScanParam.genenralScanParam.strSeriesName,
                    "BodyPart=" + wholeBodyScanParam.genenralScanParam.strBodyPart,
                    "OperName=" + wholeBodyScanParam.genenralScanParam.strOperName,
                    "ImagePositionPatient=" + string.Join("\\", info.ImagePositionPatientList),
                    "ImageOrientationPatient=" + string.Join("\\", info.ImageOrientationPatient)
                });
                return true;
            }
            catch (Exception ex)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "NovelSPECTSaveDICOMParamHelper", "Save DICOM param failed, error: {0}", ex.Message);
                return false;
            }
        }
    }
}
