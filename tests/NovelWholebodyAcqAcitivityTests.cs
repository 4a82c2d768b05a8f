/*
 * Checks the whole-body acquisition activity with xUnit. The tests cover creation by the creator
 * and parameter templates written with the XML serializer and read back. They also cover the FOV
 * count and pixel size set by the start-scan command, and registration data filling body part and
 * operator. Finally, they check how the main and diagnosis parameter controls are merged on save.
 * xUnit makes a new instance for each test, so each test gets its own temporary folder, and tests
 * that all use the file name WB1.xml never see each other's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NovelCommonMessageDefineNS;
using NovelDBDefineNS;
using NovelGeneralActivityNS;
using NovelMedicalPlatformConfigNS;
using NovelSPECTAcqDefineNS;
using NovelSPECTAcqDefineNS.PulseDeinfe;
using NovelSPECTAcqParamControlNS.MainParamCtrls;
using NovelSPECTAcqParamControlNS.Other;
using NovelWholebodyAcqAcitivityNS;
using Xunit;

namespace NovelWholebodyAcqAcitivityTestsNS
{
    public class NovelWholebodyAcqAcitivityTests : IDisposable
    {
        /// <summary>
        /// A GUID folder name keeps every test instance and every run apart inside the shared temp
        /// directory.
        /// </summary>
        string m_strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public NovelWholebodyAcqAcitivityTests()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            // The delete is recursive because tests leave WB1.xml files and a saved subfolder
            // behind.
            Directory.Delete(m_strFolder, true);
        }

        /// <summary>
        /// UID WB1 ties the activity to the WB1.xml template that ReadTemplate writes. Init runs
        /// here, so the parameter controls already exist when a test reaches for them.
        /// </summary>
        static NovelWholebodyAcqAcitivity CreateActivity()
        {
            NovelWholebodyAcqAcitivity activity = (NovelWholebodyAcqAcitivity)new NovelGFCreator().CreateObject("NovelWholebodyAcqAcitivity");
            activity.ActivityUID = "WB1";
            activity.DisplayName = "Whole Body";
            activity.Init();
            return activity;
        }

        /// <summary>
        /// The body part Head and operator Dr. Wang are the values that registration data should or
        /// should not replace. The two detectors get the view ID prefix plus 0 and 1 (View gives
        /// View0 and View1). The FOV count of 3 is what the scan command is expected to recompute
        /// or leave alone.
        /// </summary>
        static NovelWholeBodyScanParam MakeParam(int nMatrixY, double dZoom, int nStartScanWB, int nStopScanWB, double dStartingAngle, string strDetViewID)
        {
            NovelWholeBodyScanParam param = new NovelWholeBodyScanParam();
            param.genenralScanParam.strBodyPart = "Head";
            param.genenralScanParam.strOperName = "Dr. Wang";
            param.locationScanParam.dStartingAngle = dStartingAngle;
            param.detectorImageParam.nMatrixY = nMatrixY;
            param.detectorImageParam.dZoom = dZoom;
            param.detectorImageParam.vecSingleDetectorInfo.Add(new NovelSingleDetectorInfo { eDetectorIndex = NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_0, strDetViewID = strDetViewID + "0" });
            param.detectorImageParam.vecSingleDetectorInfo.Add(new NovelSingleDetectorInfo { eDetectorIndex = NovelDetectorImaging.NovelDetectorIndex.eDetectorIndex_1, strDetViewID = strDetViewID + "1" });
            param.wbStopCriteria.nStartScanWB = nStartScanWB;
            param.wbStopCriteria.nStopScanWB = nStopScanWB;
            param.wbStopCriteria.nOverlapPixels4FOVs = 32;
            param.wbStopCriteria.nNumberOfFOV_WB = 3;
            return param;
        }

        /// <summary>
        /// Asserting the read here makes an unreadable template fail the calling test at once, not
        /// at a later assertion.
        /// </summary>
        NovelWholebodyAcqAcitivity ReadTemplate(NovelWholeBodyScanParam param)
        {
            new xml_serializer_manager().serialize_to_xml(Path.Combine(m_strFolder, "WB1.xml"), param);
            NovelWholebodyAcqAcitivity activity = CreateActivity();
            Assert.True(activity.ReadActivityParam(m_strFolder));
            return activity;
        }

        /// <summary>
        /// Null or empty names are passed through exactly as given, which the registration tests
        /// rely on.
        /// </summary>
        static void TurnOnRegistration(NovelWholebodyAcqAcitivity activity, string strOrganName, string strDoctorName)
        {
            RegisterDTO registerDTO = new RegisterDTO { CheckInfo = new CheckInfoDTO { OrganName = strOrganName, OperateDoctorName = strDoctorName } };
            activity.OnDataFlowTurnOn(new NovelActivityDataInputer(eDataSourceType.eDataSourceType_RegisterDTO, registerDTO));
        }

        [Fact]
        public void CreatorMakesTheActivityAndInitRegistersItsControls()
        {
            NovelGFCreator creator = new NovelGFCreator();
            // Single throws unless the creator lists exactly one class, so this fails fast if more
            // are added.
            NovelWholebodyAcqAcitivity activity = (NovelWholebodyAcqAcitivity)creator.CreateObject(creator.GFClassList.Single());

            Assert.Equal("NovelWholebodyAcqAcitivity", creator.GFClassList.Single());
            // Creation is expected to link the exception manager back to this activity and its
            // type, and an unlisted class name gives null.
            Assert.Same(activity, activity.SPECTScanExceptionMgr.GeneralActivity);
            Assert.Equal(typeof(NovelWholebodyAcqAcitivity), activity.SPECTScanExceptionMgr.CurrentActiveType);
            Assert.Null(creator.CreateObject("NovelStaticAcqAcitivity"));
            Assert.Equal(0, activity.Init());
            Assert.Equal(NovelScanType.WB, activity.ScanActivityType);
            // Later tests call Single on AcqMainCtrl and OtherControl, so exactly one of each must
            // be among these three.
            Assert.Equal(3, activity.ScanParamControls.Count);
        }

        [Fact]
        public void SavedTemplateIsReadBackWithItsValues()
        {
            string strSaveFolder = Path.Combine(m_strFolder, "saved");
            Directory.CreateDirectory(strSaveFolder);
            // Reading from one folder and saving to a separate one means the read below can only
            // succeed from the saved copy.
            Assert.True(ReadTemplate(MakeParam(256, 1.5, 100, 18100, 15.0, "View")).SaveActivityParam(strSaveFolder));
            Assert.True(File.Exists(Path.Combine(strSaveFolder, "WB1.xml")));

            NovelWholebodyAcqAcitivity activity = CreateActivity();
            Assert.True(activity.ReadActivityParam(strSaveFolder));
            NovelWholeBodyScanParam param = activity.SPECTScanParam;
            Assert.Equal(256, param.detectorImageParam.nMatrixY);
            Assert.Equal(1.5, param.detectorImageParam.dZoom);
            Assert.Equal(100, param.wbStopCriteria.nStartScanWB);
            Assert.Equal(18100, param.wbStopCriteria.nStopScanWB);
            Assert.Equal(32, param.wbStopCriteria.nOverlapPixels4FOVs);
            Assert.Equal(15.0, param.locationScanParam.dStartingAngle);
            Assert.Equal(new[] { "View0", "View1" }, param.detectorImageParam.vecSingleDetectorInfo.Select(info => info.strDetViewID));
            // Both names are expected to come from the display name set in CreateActivity, since
            // MakeParam sets neither.
            Assert.Equal("Whole Body", param.genenralScanParam.strActivityName);
            Assert.Equal("Whole Body", param.genenralScanParam.strSeriesName);
        }

        [Fact]
        public void StartCommandComputesFOVCountAndPixelSize()
        {
            // Worked example: a bed range of 0 to 18000 (1800 mm in 0.1 mm bed units), matrix 256
            // and zoom 2.0 is expected to give 6 FOVs in place of the template's 3. The pixel size
            // is expected to be half the configured default.
            NovelWholebodyAcqAcitivity activity = ReadTemplate(MakeParam(256, 2.0, 0, 18000, 0.0, "View"));
            activity.OnSPECTScanCommand(NovelWholebodyAcqAcitivity.StartScanCommand, null);

            // The config is read from NovelMedicalPlatformConfig.xml beside the test binaries, so
            // the test needs that file and its DefaultImagePixelSize entry.
            double dDefaultPixelSize = NovelMedicalPlatformConfig.Instance().GetConfigValueDouble("SystemConfig\\ScanConfig\\DefaultImagePixelSize");
            Assert.Equal(6, activity.SPECTScanParam.wbStopCriteria.nNumberOfFOV_WB);
            Assert.Equal(dDefaultPixelSize / 2.0, activity.PixelSizeX);
            Assert.Equal(dDefaultPixelSize / 2.0, activity.PixelSizeY);

            string strTemplate = File.ReadAllText(Path.Combine(m_strFolder, "WB1.xml"));
            NovelWholebodyAcqAcitivity failingActivity = CreateActivity();
            // A null location parameter is expected to stop the scan before any state change, so
            // the activity stays idle and saving returns false.
            failingActivity.ScanParamControls.OfType<OtherControl>().Single().SetParams(null, new NovelDetectorImaging());
            failingActivity.OnSPECTScanCommand(NovelWholebodyAcqAcitivity.StartScanCommand, null);
            Assert.Equal(eNovelAcqState.eAcqState_Idle, failingActivity.AcqState);
            Assert.False(failingActivity.SaveActivityParam(m_strFolder));
            // Comparing the file text proves that the failed save left the WB1.xml written above
            // untouched.
            Assert.Equal(strTemplate, File.ReadAllText(Path.Combine(m_strFolder, "WB1.xml")));
        }

        [Fact]
        public void RegistrationFillsBodyPartAndOperator()
        {
            // No template is read, so body part and operator can only come from the registration;
            // they are checked after saving, where the test expects them to be applied.
            NovelWholebodyAcqAcitivity activity = CreateActivity();
            TurnOnRegistration(activity, "Chest", "Dr. Li");

            Assert.True(activity.SaveActivityParam(m_strFolder));
            Assert.Equal("Chest", activity.SPECTScanParam.genenralScanParam.strBodyPart);
            Assert.Equal("Dr. Li", activity.SPECTScanParam.genenralScanParam.strOperName);
        }

        [Fact]
        public void ReadingKeepsDefaultsWithoutTemplateAndFailsOnOtherFile()
        {
            NovelWholebodyAcqAcitivity activity = CreateActivity();
            NovelWholeBodyScanParam defaultParam = activity.SPECTScanParam;
            // With no WB1.xml in the folder, reading succeeds and keeps the very same default
            // object rather than a new one.
            Assert.True(activity.ReadActivityParam(m_strFolder));
            Assert.Same(defaultParam, activity.SPECTScanParam);

            File.WriteAllText(Path.Combine(m_strFolder, "WB1.xml"), "<Protocol />");
            // XmlSerializer throws on an unexpected root element such as Protocol, and the
            // activity is expected to turn that into false.
            Assert.False(activity.ReadActivityParam(m_strFolder));
        }

        [Fact]
        public void FOVCountStaysWithoutMatrixOrBedRange()
        {
            // The FOV count is expected to stay at the template's 3 in two cases: a matrix height
            // of 0, and a start equal to the stop (9000 to 9000), that is, an empty bed range.
            List<NovelWholebodyAcqAcitivity> listActivity = new List<NovelWholebodyAcqAcitivity>
            {
                ReadTemplate(MakeParam(0, 1.0, 0, 18000, 0.0, "View")),
                ReadTemplate(MakeParam(256, 1.0, 9000, 9000, 0.0, "View"))
            };
            foreach (NovelWholebodyAcqAcitivity activity in listActivity)
            {
                activity.OnSPECTScanCommand(NovelWholebodyAcqAcitivity.StartScanCommand, null);
                Assert.Equal(3, activity.SPECTScanParam.wbStopCriteria.nNumberOfFOV_WB);
            }
        }

        [Fact]
        public void EmptyRegistrationValuesKeepWhatIsSet()
        {
            // Each value is applied on its own. An empty organ keeps Head but the doctor still
            // sets the operator, and a null doctor keeps Dr. Wang while Chest still sets the body
            // part.
            NovelWholebodyAcqAcitivity organActivity = ReadTemplate(MakeParam(256, 1.0, 0, 18000, 0.0, "View"));
            TurnOnRegistration(organActivity, "", "Dr. Li");
            NovelWholebodyAcqAcitivity doctorActivity = ReadTemplate(MakeParam(256, 1.0, 0, 18000, 0.0, "View"));
            TurnOnRegistration(doctorActivity, "Chest", null);

            Assert.True(organActivity.SaveActivityParam(m_strFolder));
            Assert.True(doctorActivity.SaveActivityParam(m_strFolder));
            Assert.Equal("Head", organActivity.SPECTScanParam.genenralScanParam.strBodyPart);
            Assert.Equal("Dr. Li", organActivity.SPECTScanParam.genenralScanParam.strOperName);
            Assert.Equal("Chest", doctorActivity.SPECTScanParam.genenralScanParam.strBodyPart);
            Assert.Equal("Dr. Wang", doctorActivity.SPECTScanParam.genenralScanParam.strOperName);
        }

        [Fact]
        public void MainScreenWinsButDiagnosisScreenKeepsAngleAndDetectorViews()
        {
            NovelWholebodyAcqAcitivity activity = CreateActivity();
            NovelWholeBodyScanParam diagnosisParam = MakeParam(128, 1.0, 0, 9000, 30.0, "Diagnosis");
            NovelWholeBodyScanParam mainParam = MakeParam(256, 2.0, 0, 18000, 0.0, "Main");
            // The two controls get conflicting sets. After saving, matrix 256, zoom 2.0 and stop
            // 18000 are expected from the main control. The starting angle 30 and the Diagnosis0
            // and Diagnosis1 view IDs are expected from the diagnosis control, even though the
            // main set carries angle 0 and Main view IDs.
            activity.ScanParamControls.OfType<OtherControl>().Single().SetParams(diagnosisParam.locationScanParam, diagnosisParam.detectorImageParam);
            activity.ScanParamControls.OfType<AcqMainCtrl>().Single().AcqMain.SetParams(mainParam.locationScanParam, mainParam.detectorImageParam, mainParam.wbStopCriteria);

            Assert.True(activity.SaveActivityParam(m_strFolder));
            NovelWholeBodyScanParam param = activity.SPECTScanParam;
            Assert.Equal(256, param.detectorImageParam.nMatrixY);
            Assert.Equal(2.0, param.detectorImageParam.dZoom);
            Assert.Equal(18000, param.wbStopCriteria.nStopScanWB);
            Assert.Equal(30.0, param.locationScanParam.dStartingAngle);
            Assert.Equal(new[] { "Diagnosis0", "Diagnosis1" }, param.detectorImageParam.vecSingleDetectorInfo.Select(info => info.strDetViewID));
        }
    }
}
