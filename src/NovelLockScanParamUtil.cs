/*
 * Declares the scan mode, detector, image layout, patient orientation, patient position and scan
 * type enumerations used for scan parameters, plus a helper that counts enabled detectors from a
 * NovelDataContext.
 */
using BusMessageDefine;
using NovelSPECTAcqParamControlNS;

namespace NovelWholebodyAcqAcitivityNS
{
	internal class NovelLockScanParamUtil
	{
		public enum WholeBodyScanMode
		{
			WBSMContinuous,
			WBSMStepAndShoot
		}
		public enum NmDetectorIndex
		{
			NmFirst = 0x0,
			NmSecond = 0x1,
			/// <summary>
			/// Equals the count of real detector indices rather than naming a detector.
			/// </summary>
			NmDetectorsNumber = 0x2
		}
		public enum NmImageLayoutType
		{
			NmILTOP,
			NmILMID,
			NmILBTM
		}
		public enum NmPatientOrientationType
		{
			NPOTHeadFirst,
			NPOTFeetFirst,
			NPOTHeadLeft,
			NPOTHeadRight,
			NPOTFace2Left,
			NPOTFace2Right,
			/// <summary>
			/// Counts the values before it rather than naming an orientation; the position and scan
			/// type enums end the same way.
			/// </summary>
			NPOTNumOfOretationType
		}
		public enum NmPatientPositionType
		{
			NPPTSupine,
			NPPTProne,
			NPPTLeftSide,
			NPPTRightSide,
			NPPTSeated,
			NPPTStanding,
			NPPTNumOfPositionType
		}
		public enum NmScanType
		{
			NSTStatic,
			NSTDynamic,
			NSTRenalDynamic,
			NSTGated,
			NSTWholeBody,
			NSTTOMO,
			NSTTOMOGated,
			NSTWBTOMO,
			NSTDynamicTOMO,
			NSTMPHStatic,
			NSTMPHGated,
			NSTMPHDynamic,
			NSTTotalScanType
		}
		/// <summary>
		/// Both flags set gives 2, exactly one gives 1, neither gives 0.
		/// </summary>
		private static int GetDetNum(NovelDataContext showParam)
		{
			int nDetNum = 0;
			if (showParam.DetectorFirstUsed && showParam.DetectorSecondUsed)
			{
				nDetNum = 2;
			}
			else if (showParam.DetectorFirstUsed || showParam.DetectorSecondUsed)
			{
				nDetNum = 1;
			}
			return nDetNum;
		}
	}
}
