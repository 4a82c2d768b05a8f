/*
 * Whole-body SPECT acquisition activity. On a successful Init it registers the main, diagnostic
 * and advanced-setting parameter controls. It loads and saves the scan model as an XML file named
 * after ActivityUID. Before saving or building firmware parameters, it rebuilds the model from
 * those controls, and for acquisition it then derives the FOV count from the start/stop range.
 * Once the acquisition state reaches images-transferred, it fills the shared DICOM info and writes
 * the series. SPECTScanParam, _CurrentScanParam and the first inputer's RegisterDTO are the state
 * these steps share, and ConfigAcqParm must run before anything reads the rebuilt sub-objects.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using NovelProtocolInterfaceNS;
using NovelGeneralActivityNS;
using NovelImageInterfaceNS;
using NovelImageObjectNS;
using NovelImageViewControllerNS;
using NovelSPECTAcqDefineNS;
using NovelLogManagementNS;
using NovelUILibNS;
using NovelSPECTScanGeneralControlNS;
using NovelSPECTAcqParamControlNS;
using NovelSPECTAcqParamControlNS.MainParamCtrls;
using NovelSPECTAcqParamControlNS.Other;
using NovelCommonMessageDefineNS;
using NovelNetConnectorNS;
using NovelDBDefineNS;
using NovelMedicalPlatformConfigNS;
using NovelSPECTAcqDicomHelperNS;
using NovelSPECTAcqDefineNS.PulseDeinfe;

namespace NovelWholebodyAcqAcitivityNS
{
    /// <summary>
    /// 全身扫描类，反投影重建
    /// </summary>
    public class NovelWholebodyAcqAcitivity : NovelSPECTScanGeneralActivity<NovelWholeBodyScanParam>, INovelSPECTScanWidgetCommandOwner, INovelImageViewControllerEvent
    {
        /// <summary>
        /// Holds the time at which this instance was created, formatted as year through second
        /// separated by hyphens.
        /// </summary>
        string strLogFile = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

        #region 私有成员
        // 扫描高级设置参数控件
        ScanAdvanceSettingControl m_scanAdvanceSettingControl = new ScanAdvanceSettingControl(NovelScanType.WB);

        //诊断界面参数控件
        OtherControl m_otherControl = new OtherControl(NovelScanType.WB);

        //单光子成像主界面控件
        AcqMainCtrl m_acqMainCtrl = new AcqMainCtrl(NovelScanType.WB);

        // 相机的信息
        NovelInstance[] m_listInstance = new NovelInstance[2];
        #endregion

        #region 实现Activity公共接口
        /// <summary>
        /// 活动类型
        /// </summary>
        public override NovelSPECTAcqDefineNS.NovelScanType ScanActivityType
        {
            get { return NovelScanType.WB; }
        }
        /// <summary>
        /// 获取活动名称
        /// </summary>
        public override string ActivityName
        {
            get
            {
                return "NovelWholebodyAcqAcitivity";
            }
        }
        #endregion

        /// <summary>
        /// 重写
        /// </summary>
        public override int Init()
        {
            // Setup runs only when the base returns 0; any other code is passed straight back and
            // no parameter controls are registered.
            int nRes = base.Init();
            if (nRes == 0)
            {
                //【谨慎】保证后续加载后能进入活动执行逻辑
                SPECTScanParam = new NovelWholeBodyScanParam();

                // 应用首次启动，禁止启动活动初始化
                _ActivityPanel = null;

                //添加参数控件
                AddScanParamControl(m_acqMainCtrl);
                AddScanParamControl(m_otherControl);
                AddScanParamControl(m_scanAdvanceSettingControl);
            }
            return nRes;
        }

        /// <summary>
        /// 应用启动时，加载配置文件中存储的采集参数模版
        /// </summary>
        private void InitUIControlByConfigFile(NovelWholeBodyScanParam novelWholeBodyScanParam)
        {
            //扫描高级设置
            if (m_scanAdvanceSettingControl != null)
            {
                // Each part of the loaded model goes to the control that edits it. If the model is
                // null, the field access throws, and ReadActivityParam catches that and returns
                // false.
                m_scanAdvanceSettingControl.SetParams(novelWholeBodyScanParam.genenralScanParam);
            }
            //诊断界面参数控件
            if (m_otherControl != null)
            {
                m_otherControl.SetParams(novelWholeBodyScanParam.locationScanParam, novelWholeBodyScanParam.detectorImageParam);
            }
            //单光子成像主界面控件
            if (m_acqMainCtrl != null)
            {
                // The main control receives the same location and detector objects as the
                // diagnostic control, plus the whole-body stop criteria.
                m_acqMainCtrl.AcqMain.SetParams(novelWholeBodyScanParam.locationScanParam, novelWholeBodyScanParam.detectorImageParam,novelWholeBodyScanParam.wbStopCriteria);
            }
        }

        //加载/保存活动参数
        public override bool ReadActivityParam(string strParamFolderPath)
        {
            // The base result is ignored, so the returned value reflects only this activity's XML
            // step.
            base.ReadActivityParam(strParamFolderPath);

            bool ret = true;
            try
            {
                // SaveActivityParam builds the same folder plus ActivityUID plus ".xml" path, so
                // the two methods read and write one file per activity.
                string strConfigPath = Path.Combine(strParamFolderPath, ActivityUID + ".xml");
                if (!File.Exists(strConfigPath)) // 使用配置文件初始化采集参数
                {
                    // A missing file counts as success, and SPECTScanParam keeps the object
                    // created in Init or by an earlier load.
                    return ret;
                }

                xml_serializer_manager novelSerializer = new xml_serializer_manager();
                // The "as" cast yields null when the file holds another type, which leaves
                // SPECTScanParam null and makes the next call throw into the catch below.
                SPECTScanParam = novelSerializer.deserialize_from_xml(strConfigPath, typeof(NovelWholeBodyScanParam)) as NovelWholeBodyScanParam;
                InitUIControlByConfigFile(SPECTScanParam);
            }
            catch (Exception ex)
            {
                ret = false;
                // Any failure in reading, casting or pushing to the controls ends here, and only
                // the exception message is logged.
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "NovelWholebodyAcqActivity", "Read activity param failed, error: {0}", ex.Message);
            }
            return ret;
        }
        public override bool SaveActivityParam(string strParamFolderPath)
        {
            // As in ReadActivityParam, the base result does not affect the returned value.
            base.SaveActivityParam(strParamFolderPath);

            bool ret = true;
            try
            {
                string strConfigPath = Path.Combine(strParamFolderPath, ActivityUID + ".xml");
                xml_serializer_manager novelSerializer = new xml_serializer_manager();
                // The model is rebuilt from the controls first, so the file records what the UI
                // currently shows. If ConfigAcqParm rethrows, nothing is written and false is
                // returned.
                ConfigAcqParm(SPECTScanParam);
                novelSerializer.serialize_to_xml(strConfigPath, SPECTScanParam);
            }
            catch (Exception ex)
            {
                ret = false;
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "NovelWholebodyAcqActivity", "Save activity param failed, error: {0}", ex.Message);
            }
            return ret;
        }
        protected override bool CalcPixelSize(ref double pixelSizeX, ref double pixelSizeY)
        {
            // Both axes use the configured default divided by the detector zoom, so pixels stay
            // square. For example, a default of 4.0 with zoom 2 gives 2.0. Because the dividend is
            // a double, a zoom of 0 yields infinity instead of an exception.
            double dDefaultPixelSize = NovelMedicalPlatformConfig.Instance().GetConfigValueDouble("SystemConfig\\ScanConfig\\DefaultImagePixelSize");
            NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", this.GetType().Name, "Default image pixel size is {0}.", dDefaultPixelSize);

            pixelSizeX = dDefaultPixelSize / (_CurrentScanParam.DetImageParam.DZoom);
            pixelSizeY = dDefaultPixelSize / (_CurrentScanParam.DetImageParam.DZoom);

            return true;
        }

        /// <summary>
        /// The order matters. ConfigAcqParm replaces wbStopCriteria with a fresh object, so the FOV
        /// count must be computed afterwards on that object before the helper converts the model.
        /// Exceptions, including those rethrown by ConfigAcqParm, make the result false.
        /// </summary>
        protected override bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam)
        {
            bool bRet = true;
            try
            {
                //根据界面控件的显示内容配置采集参数
                ConfigAcqParm(SPECTScanParam);
                //根据采集参数计算FOV个数
                ConfigWBNumberOfFOV(SPECTScanParam);
                //参数转换
                bRet = NovelSPECTAcqParamHelper.Instance.SetWholeBodyAcqParam(SPECTScanParam, ref acqParam);
            }
            catch (Exception ex)
            {
                bRet = false;
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "GenerateAcqParam", "GenerateAcqParam failed, error: {0}", ex.Message);
            }
            return bRet;
        }

        private void ConfigWBNumberOfFOV(NovelWholeBodyScanParam novelWholeBodyParam)
        {
            // When detector data is missing or there are zero matrix rows, the method leaves
            // nNumberOfFOV_WB as it is and avoids a division by zero.
            if (null == novelWholeBodyParam.detectorImageParam || 0 == novelWholeBodyParam.detectorImageParam.nMatrixY)
            {
                return;
            }
            // The constant 400 also serves as the full FOV length below, so a pixel count times
            // this value is on the same scale. For example, 256 rows gives 1.5625 per pixel.
            double dOnePixelSize = (400 / (double)novelWholeBodyParam.detectorImageParam.nMatrixY);
            if (null != novelWholeBodyParam.wbStopCriteria)
            {
                // The absolute difference lets start and stop be given in either order.
                int nDetYEffective = Math.Abs(novelWholeBodyParam.wbStopCriteria.nStopScanWB - novelWholeBodyParam.wbStopCriteria.nStartScanWB);
                if (0 < nDetYEffective)
                {
                    //单位换算
                    nDetYEffective = nDetYEffective / 10;

                    // Worked example: 32 overlap pixels at 1.5625 gives 50, so one FOV advances
                    // 350. A converted range of 1800 then gives 1800 / 350 = 5.14, which rounds up
                    // to 6 FOVs.
                    double dOverLapDetY = novelWholeBodyParam.wbStopCriteria.nOverlapPixels4FOVs * dOnePixelSize;
                    double dOneFOVSize = 400 - dOverLapDetY;
                    // An overlap that reaches or exceeds 400 leaves the count unchanged.
                    if (0 < dOneFOVSize)
                    {
                        double dFOVNum = nDetYEffective / dOneFOVSize;
                        novelWholeBodyParam.wbStopCriteria.nNumberOfFOV_WB = (int)Math.Ceiling(dFOVNum);
                    }
                }
            }
        }
        /// <summary>
        /// 配置参数，从显示控件UI配置参数模型上
        /// </summary>
        private void ConfigAcqParm(NovelWholeBodyScanParam novelWholeBodyParam)
        {
            try
            {
                // All four sub-objects are replaced with new defaults on every call. Values a
                // control does not fill stay at their defaults, and any earlier FOV count is
                // discarded.
                novelWholeBodyParam.wbStopCriteria = new NovelWholeBodyScanStopCriteria();
                novelWholeBodyParam.genenralScanParam = new NovelGeneralScanParam();
                novelWholeBodyParam.locationScanParam = new NovelScanLocationParam();
                novelWholeBodyParam.detectorImageParam = new NovelDetectorImaging();

                //保存主界面的角度和探测器ID信息
                double dRotAngle = 0.0;
                string strDetViewID_0 = null;
                string strDetViewID_1 = null;
                if (m_otherControl != null)
                {
                    // The diagnostic control is read first so that its starting angle and
                    // per-detector view IDs can be saved before the main control overwrites the
                    // same objects.
                    m_otherControl.GetParams(ref novelWholeBodyParam.locationScanParam, ref novelWholeBodyParam.detectorImageParam);
                    dRotAngle = novelWholeBodyParam.locationScanParam.dStartingAngle;
                    if (null != novelWholeBodyParam.detectorImageParam && null != novelWholeBodyParam.detectorImageParam.vecSingleDetectorInfo)
                    {
                        foreach (var detInfo in novelWholeBodyParam.detectorImageParam.vecSingleDetectorInfo)
                        {
                            // Each detector entry is matched by index; if an index appears twice,
                            // the later entry's ID is the one kept.
                            if (NovelSPECTAcqDefineNS.NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_0 == detInfo.eDetectorIndex)
                            {
                                strDetViewID_0 = detInfo.strDetViewID;
                            }
                            else if (NovelSPECTAcqDefineNS.NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_1 == detInfo.eDetectorIndex)
                            {
                                strDetViewID_1 = detInfo.strDetViewID;
                            }
                        }
                    }
                }
                //单光子成像主界面控件
                if (m_acqMainCtrl != null)
                {
                    // The main control writes into the same objects by ref, so its values win for
                    // every field except the angle and view IDs restored next.
                    m_acqMainCtrl.AcqMain.GetParams(ref novelWholeBodyParam.locationScanParam, ref novelWholeBodyParam.detectorImageParam,ref novelWholeBodyParam.wbStopCriteria);
                    //还原主界面的角度和探测器ID信息
                    novelWholeBodyParam.locationScanParam.dStartingAngle = dRotAngle;
                    if (null != novelWholeBodyParam.detectorImageParam && null != novelWholeBodyParam.detectorImageParam.vecSingleDetectorInfo)
                    {
                        foreach (var detInfo in novelWholeBodyParam.detectorImageParam.vecSingleDetectorInfo)
                        {
                            // Only non-null saved IDs are restored, so a detector not listed by
                            // the diagnostic control keeps the main control's ID.
                            if (NovelSPECTAcqDefineNS.NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_0 == detInfo.eDetectorIndex &&
                                null != strDetViewID_0)
                            {
                                detInfo.strDetViewID = strDetViewID_0;
                            }
                            else if (NovelSPECTAcqDefineNS.NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_1 == detInfo.eDetectorIndex &&
                                null != strDetViewID_1)
                            {
                                detInfo.strDetViewID = strDetViewID_1;
                            }
                        }
                    }
                }
                //扫描高级设置
                if (m_scanAdvanceSettingControl != null)
                {
                    // The activity display name and the WB type are placed in the general
                    // parameters before they are handed to the control by ref.
                    novelWholeBodyParam.genenralScanParam.strActivityName = this.DisplayName;
                    novelWholeBodyParam.genenralScanParam.strSeriesName = this.DisplayName;
                    novelWholeBodyParam.genenralScanParam.eScanType = NovelScanType.WB;
                    m_scanAdvanceSettingControl.GetParams(ref novelWholeBodyParam.genenralScanParam);
                }
            }
            catch (Exception ex)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "ConfigAcqParm", "ConfigAcqParm failed, error: {0}", ex.Message);
                // After logging, the exception is rethrown so that SaveActivityParam and
                // GenerateAcqParam report failure through their own catch blocks.
                throw;
            }
        }

        public override void OnImageViewChanged(INovelGeneralImageViewController imageViewController, INovelGeneralImageController imageController, eImageChangedEventType imageChangedEventType, object eventData)
        {
            // This only forwards to the base class; whole-body acquisition adds no handling of its
            // own.
            base.OnImageViewChanged(imageViewController, imageController, imageChangedEventType, eventData);
        }

        /// <summary>
        /// 扫描校正参数
        /// </summary>
        public override void OnSPECTScanCommand(string strCommand, object data)
        {
            base.OnSPECTScanCommand(strCommand, data);
        }

        #region 扫描活动接口实现
        /// <summary>
        /// 扫描消息事件
        /// </summary>
        protected override void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
            try
            {
                // The base handler runs first, and AftAcqStateChanged then runs for every state.
                // If the base throws, the DICOM save and the after-step are skipped and the
                // exception is only logged.
                base.OnAcqStateChanged(oldState, newState);

                if (eNovelAcqState.eAcqState_ImagesTransferred == newState)
                {
                    //全身扫描固件完成后统一保存图像
                    SaveDICOMFile();
                }
                base.AftAcqStateChanged(newState);
            }
            catch (Exception ex)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", this.GetType().Name, "OnAcqStateChanged catch ex, error: {0}", ex.Message);
            }
        }
        public override void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            base.OnDataFlowTurnOn(inputer);

            RegisterDTO protocolReservDTO = null;
            // Only the first inputer is examined, and its body is used only when its source type
            // is RegisterDTO.
            if (Inputers.Count > 0)
            {
                if (Inputers[0].DataSource != null && Inputers[0].DataSource.DataType.DataSourceType == eDataSourceType.eDataSourceType_RegisterDTO)
                {
                    protocolReservDTO = Inputers[0].DataSource.DataBody as RegisterDTO;
                }
            }

            if (null != protocolReservDTO && null != protocolReservDTO.CheckInfo)
            {
                //检查部位
                string strOrganName = protocolReservDTO.CheckInfo.OrganName;
                // Empty organ or doctor names are not pushed, so the advanced control keeps
                // whatever it already shows.
                if (!string.IsNullOrEmpty(strOrganName))
                {
                    m_scanAdvanceSettingControl.SetBodyPart(strOrganName);
                }
                //检查医师
                string strDoctorName = protocolReservDTO.CheckInfo.OperateDoctorName;
                if (!string.IsNullOrEmpty(strDoctorName))
                {
                    m_scanAdvanceSettingControl.SetOperName(strDoctorName);
                }
            }
        }
        /// <summary>
        /// 将临床操作参数保存到胶片上
        /// </summary>
        public override void SaveDICOMFile()
        {
            // The base save runs first, and then this method fills the shared DICOM info object
            // and writes the series through the helper.
            base.SaveDICOMFile();

            try
            {
                string strSeriesPath = null;
                // Without current scan parameters, nothing beyond the base save happens.
                if (null != _CurrentScanParam)
                {
                    //core文件中路径参考(需要和core保证一致)
                    string strSeriesUID = _CurrentScanParam.NCmdUID.ToString();
                    string strNetWorkDiskPath = NetworkConnection.GetServerPath();
                    // The path is joined with literal backslashes rather than Path.Combine, so the
                    // server path is used exactly as returned.
                    strSeriesPath = strNetWorkDiskPath + "\\" + strSeriesUID + "\\Acquired";

                    RegisterDTO protocolReservDTO = null;
                    if (Inputers.Count > 0)
                    {
                        if (Inputers[0].DataSource != null && Inputers[0].DataSource.DataType.DataSourceType == eDataSourceType.eDataSourceType_RegisterDTO)
                        {
                            // This is the same first-inputer lookup as in OnDataFlowTurnOn. When
                            // no RegisterDTO is present, CurrentRegist is set to null.
                            protocolReservDTO = Inputers[0].DataSource.DataBody as RegisterDTO;
                        }
                    }

                    List<string> listStrImagePositionPatient = new List<string>();
                    List<string> listStrImageOrientationPatient = new List<string>();

                    // The real-time X, Y and Z positions are converted with ToString under the
                    // current culture.
                    listStrImagePositionPatient.Add(_RealTimeImagePositionX.ToString());
                    listStrImagePositionPatient.Add(_RealTimeImagePositionY.ToString());
                    listStrImagePositionPatient.Add(_RealTimeImagePositionZ.ToString());
                    // These six values follow the DICOM Image Orientation (Patient) layout: a row
                    // direction of 1,0,0 followed by a column direction of 0,1,0.
                    listStrImageOrientationPatient.Add("1");
                    listStrImageOrientationPatient.Add("0");
                    listStrImageOrientationPatient.Add("0");
                    listStrImageOrientationPatient.Add("0");
                    listStrImageOrientationPatient.Add("1");
                    listStrImageOrientationPatient.Add("0");

                    m_novelSPECTDICOMInfo.CurrentRegist = protocolReservDTO;
                    m_novelSPECTDICOMInfo.strAcqImagePath = strSeriesPath;
                    // Frame, ROI and NM-to-CT matrix data are cleared explicitly so that no values
                    // from another scan are reused.
                    m_novelSPECTDICOMInfo.FrameInfoList = null;
                    m_novelSPECTDICOMInfo.ROIInfoList = null;
                    m_novelSPECTDICOMInfo.strNM2CTRegistrationMatrix = null;
                    m_novelSPECTDICOMInfo.ImagePositionPatientList = listStrImagePositionPatient;
                    m_novelSPECTDICOMInfo.ImageOrientationPatient = listStrImageOrientationPatient;
                    //将界面参数保存到DICOM文件中
                    if (!NovelSPECTSaveDICOMParamHelper.Instance.SetSaveDICOMParam(SPECTScanParam, m_novelSPECTDICOMInfo))
                    {
                        // A false result from the helper shows a modal error box, while exceptions
                        // only reach the log below.
                        MessageBox.Show("保存图像失败！", "", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", "NovelWholebodyAcqActivity", "Save DICOM files failed, error: {0}", ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// These are plain auto-properties with no logic. Counts are stored as double, the
        /// acquisition number as ulong, and the remaining status values as strings.
        /// </summary>
        public string SPECTAcpState { get; set; }
        public string SPECTAcpTime { get; set; }
        public string SPECTAcpType { get; set; }
        public string SPECTAcpRemainingTime { get; set; }
        public double SPECTAcpDet1TotalCount { get; set; }
        public string SPECTAcpDet1CountRate { get; set; }
        public double SPECTAcpDet2TotalCount { get; set; }
        public string SPECTAcpDet2CountRate { get; set; }
        public ulong SPECTAcquisitionNumber { get; set; }
    }
}
