// Stand-in for the workstation's SPECT parameter controls (WPF screens there): plain classes that hold the screen's values.
using NovelSPECTAcqDefineNS;

namespace NovelSPECTAcqParamControlNS
{
    public class NovelDataContext
    {
        public bool DetectorFirstUsed { get; set; }
        public bool DetectorSecondUsed { get; set; }
    }

    public abstract class NovelScanParamControl
    {
        protected NovelScanParamControl(NovelScanType eScanType)
        {
            ScanType = eScanType;
        }

        public NovelScanType ScanType { get; private set; }
    }
}

namespace NovelSPECTAcqParamControlNS.MainParamCtrls
{
    public class AcqMainCtrl : NovelScanParamControl
    {
        public AcqMainCtrl(NovelScanType eScanType) : base(eScanType)
        {
        }

        public AcqMainParamCtrl AcqMain { get; } = new AcqMainParamCtrl();
    }

    public class AcqMainParamCtrl
    {
        NovelScanLocationParam m_locationScanParam = new NovelScanLocationParam();
        NovelDetectorImaging m_detectorImageParam = new NovelDetectorImaging();
        NovelWholeBodyScanStopCriteria m_wbStopCriteria = new NovelWholeBodyScanStopCriteria();

        public void SetParams(NovelScanLocationParam locationScanParam, NovelDetectorImaging detectorImageParam, NovelWholeBodyScanStopCriteria wbStopCriteria)
        {
            m_locationScanParam = locationScanParam;
            m_detectorImageParam = detectorImageParam;
            m_wbStopCriteria = wbStopCriteria;
        }

        public void GetParams(ref NovelScanLocationParam locationScanParam, ref NovelDetectorImaging detectorImageParam, ref NovelWholeBodyScanStopCriteria wbStopCriteria)
        {
            locationScanParam = m_locationScanParam;
            detectorImageParam = m_detectorImageParam;
            wbStopCriteria = m_wbStopCriteria;
        }
    }
}

namespace NovelSPECTAcqParamControlNS.Other
{
    public class OtherControl : NovelScanParamControl
    {
        NovelScanLocationParam m_locationScanParam = new NovelScanLocationParam();
        NovelDetectorImaging m_detectorImageParam = new NovelDetectorImaging();

        public OtherControl(NovelScanType eScanType) : base(eScanType)
        {
        }

        public void SetParams(NovelScanLocationParam locationScanParam, NovelDetectorImaging detectorImageParam)
        {
            m_locationScanParam = locationScanParam;
            m_detectorImageParam = detectorImageParam;
        }

        public void GetParams(ref NovelScanLocationParam locationScanParam, ref NovelDetectorImaging detectorImageParam)
        {
            locationScanParam = m_locationScanParam;
            detectorImageParam = m_detectorImageParam;
        }
    }

    public class ScanAdvanceSettingControl : NovelScanParamControl
    {
        string m_strBodyPart;
        string m_strOperName;

        public ScanAdvanceSettingControl(NovelScanType eScanType) : base(eScanType)
        {
        }

        public void SetParams(NovelGeneralScanParam generalScanParam)
        {
            m_strBodyPart = generalScanParam.strBodyPart;
            m_strOperName = generalScanParam.strOperName;
        }

        public void SetBodyPart(string strBodyPart)
        {
            m_strBodyPart = strBodyPart;
        }

        public void SetOperName(string strOperName)
        {
            m_strOperName = strOperName;
        }

        public void GetParams(ref NovelGeneralScanParam generalScanParam)
        {
            generalScanParam.strBodyPart = m_strBodyPart;
            generalScanParam.strOperName = m_strOperName;
        }
    }
}
