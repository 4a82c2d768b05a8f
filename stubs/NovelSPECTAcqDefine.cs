// Stand-in for the workstation's SPECT acquisition definitions: scan types, whole-body scan parameters and acquisition states.
using System.Collections.Generic;

namespace NovelSPECTAcqDefineNS
{
    public enum NovelScanType
    {
        WB
    }

    public class NovelWholeBodyScanParam
    {
        public NovelGeneralScanParam genenralScanParam = new NovelGeneralScanParam();
        public NovelScanLocationParam locationScanParam = new NovelScanLocationParam();
        public NovelDetectorImaging detectorImageParam = new NovelDetectorImaging();
        public NovelWholeBodyScanStopCriteria wbStopCriteria = new NovelWholeBodyScanStopCriteria();
    }

    public class NovelGeneralScanParam
    {
        public string strActivityName;
        public string strSeriesName;
        public NovelScanType eScanType;
        public string strBodyPart;
        public string strOperName;
    }

    public class NovelScanLocationParam
    {
        public double dStartingAngle;
    }

    public class NovelDetectorImaging
    {
        public enum NovelDetectorIndex
        {
            eDetectorIndex_0,
            eDetectorIndex_1
        }

        public int nMatrixY;
        public double dZoom = 1.0;
        public List<NovelSingleDetectorInfo> vecSingleDetectorInfo = new List<NovelSingleDetectorInfo>();
    }

    public class NovelSingleDetectorInfo
    {
        public NovelDetectorImaging.NovelDetectorIndex eDetectorIndex;
        public string strDetViewID;
    }

    /// <summary>
    /// 全身扫描停止条件，床位单位0.1mm
    /// </summary>
    public class NovelWholeBodyScanStopCriteria
    {
        public int nStartScanWB;
        public int nStopScanWB;
        public int nOverlapPixels4FOVs;
        public int nNumberOfFOV_WB;
    }
}

namespace NovelSPECTAcqDefineNS.PulseDeinfe
{
    public enum eNovelAcqState
    {
        eAcqState_Idle,
        eAcqState_Preparing,
        eAcqState_Acquiring,
        eAcqState_ImagesTransferred
    }
}
