// Stand-in for the workstation's SPECT scan activity base, its exception manager and acquisition-parameter helper; the camera is simulated inside the scan flow.
using System;
using System.Collections.Generic;
using NovelGeneralActivityNS;
using NovelImageInterfaceNS;
using NovelImageViewControllerNS;
using NovelLogManagementNS;
using NovelProtocolInterfaceNS;
using NovelSPECTAcqDefineNS;
using NovelSPECTAcqDefineNS.PulseDeinfe;
using NovelSPECTAcqDicomHelperNS;
using NovelSPECTAcqParamControlNS;

namespace NovelSPECTScanGeneralControlNS
{
    public interface INovelSPECTScanWidgetCommandOwner
    {
        void OnSPECTScanCommand(string strCommand, object data);
    }

    public class NovelSPECTScanExceptionMgr
    {
        public NovelGeneralActivity GeneralActivity { get; set; }
        public Type CurrentActiveType { get; set; }
    }

    public abstract class NovelSPECTScanGeneralActivity<T> : NovelGeneralActivity, INovelSPECTScanWidgetCommandOwner, INovelImageViewControllerEvent
    {
        public const string StartScanCommand = "StartScan";

        public T SPECTScanParam;
        public NovelSPECTScanExceptionMgr SPECTScanExceptionMgr { get; } = new NovelSPECTScanExceptionMgr();
        public List<NovelScanParamControl> ScanParamControls { get; } = new List<NovelScanParamControl>();
        public double PixelSizeX { get; private set; }
        public double PixelSizeY { get; private set; }
        public eNovelAcqState AcqState { get; private set; }

        protected NmScanEntireProtoParam _CurrentScanParam;
        protected double _RealTimeImagePositionX;
        protected double _RealTimeImagePositionY;
        protected double _RealTimeImagePositionZ;
        protected NovelSPECTDICOMInfo m_novelSPECTDICOMInfo;

        public abstract NovelScanType ScanActivityType { get; }
        protected abstract bool CalcPixelSize(ref double pixelSizeX, ref double pixelSizeY);
        protected abstract bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam);

        protected void AddScanParamControl(NovelScanParamControl control)
        {
            ScanParamControls.Add(control);
        }

        public virtual void OnSPECTScanCommand(string strCommand, object data)
        {
            if (StartScanCommand != strCommand)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", ActivityName, "Unknown scan command: {0}", strCommand);
                return;
            }
            NmScanEntireProtoParam acqParam = new NmScanEntireProtoParam { NCmdUID = Guid.NewGuid() };
            if (!GenerateAcqParam(ref acqParam))
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", ActivityName, "Generate acquisition param failed, scan not started.");
                return;
            }
            _CurrentScanParam = acqParam;
            double dPixelSizeX = 0.0;
            double dPixelSizeY = 0.0;
            CalcPixelSize(ref dPixelSizeX, ref dPixelSizeY);
            PixelSizeX = dPixelSizeX;
            PixelSizeY = dPixelSizeY;

            //相机替身：依次经过各采集状态
            eNovelAcqState eOldState = AcqState;
            for (eNovelAcqState eState = eNovelAcqState.eAcqState_Preparing; eState <= eNovelAcqState.eAcqState_ImagesTransferred; eState++)
            {
                OnAcqStateChanged(eOldState, eState);
                eOldState = eState;
            }
        }

        public virtual void OnImageViewChanged(INovelGeneralImageViewController imageViewController, INovelGeneralImageController imageController, eImageChangedEventType imageChangedEventType, object eventData)
        {
            NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", ActivityName, "Image view changed: {0}", imageChangedEventType);
        }

        protected virtual void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
            AcqState = newState;
        }

        protected void AftAcqStateChanged(eNovelAcqState newState)
        {
            NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", ActivityName, "Acquisition state {0} handled.", newState);
        }

        public virtual void SaveDICOMFile()
        {
            m_novelSPECTDICOMInfo = new NovelSPECTDICOMInfo();
        }
    }

    public class NovelSPECTAcqParamHelper
    {
        public static NovelSPECTAcqParamHelper Instance { get; } = new NovelSPECTAcqParamHelper();

        public bool SetWholeBodyAcqParam(NovelWholeBodyScanParam wholeBodyScanParam, ref NmScanEntireProtoParam acqParam)
        {
            if (null == wholeBodyScanParam || null == wholeBodyScanParam.detectorImageParam)
            {
                return false;
            }
            acqParam.DetImageParam.DZoom = wholeBodyScanParam.detectorImageParam.dZoom;
            return true;
        }
    }
}
