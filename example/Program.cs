/*
 * Runs a whole-body acquisition activity from the command line, standing in for the workstation.
 * It creates the activity through the creator, initialises it and loads its parameter template. It
 * then feeds in registration data, starts a scan, reports an image change, saves the parameters
 * and prints the resulting scan values. The folder is args[0] and the activity UID is args[1]; an
 * optional organ and doctor become the registration's check info.
 */
using System;
using System.IO;
using NovelCommonMessageDefineNS;
using NovelDBDefineNS;
using NovelGeneralActivityNS;
using NovelImageInterfaceNS;
using NovelWholebodyAcqAcitivityNS;

namespace NovelWholebodyExampleNS
{
    /// <summary>
    /// 代替工作站：创建全身扫描活动并依次调用
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Folder and UID are both required, so fewer than two arguments prints the usage and
            // exits with code 1.
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: NovelWholebodyExample.exe <parameter folder> <activity UID> [organ] [doctor]");
                return 1;
            }
            string strFolder = args[0];
            // CreateDirectory leaves an existing folder as it is, so SaveActivityParam always has
            // a folder to write into.
            Directory.CreateDirectory(strFolder);

            NovelGFCreator creator = new NovelGFCreator();
            NovelWholebodyAcqAcitivity activity = null;
            foreach (string strClassName in creator.GFClassList)
            {
                object o = creator.CreateObject(strClassName);
                Console.WriteLine("1. CreateObject({0}): {1}", strClassName, o);
                // Every listed class is created and printed, but only the first
                // NovelWholebodyAcqAcitivity is kept; if none is listed, activity stays null and
                // the next line throws a NullReferenceException.
                activity = activity ?? o as NovelWholebodyAcqAcitivity;
            }

            // The UID names the parameter file, <UID>.xml in the folder, so it must be set before
            // reading or saving parameters.
            activity.ActivityUID = args[1];
            activity.DisplayName = "Whole Body";
            // The parameter controls are counted only after Init, because the tests expect Init to
            // register three of them.
            Console.WriteLine("2. Init: {0}, parameter controls: {1}", activity.Init(), activity.ScanParamControls.Count);
            Console.WriteLine("3. ReadActivityParam: {0}", activity.ReadActivityParam(strFolder));

            // A missing organ or doctor becomes null; per the tests, a null or empty value leaves
            // the template's body part or operator unchanged.
            RegisterDTO registerDTO = new RegisterDTO { CheckInfo = new CheckInfoDTO { OrganName = args.Length > 2 ? args[2] : null, OperateDoctorName = args.Length > 3 ? args[3] : null } };
            activity.OnDataFlowTurnOn(new NovelActivityDataInputer(eDataSourceType.eDataSourceType_RegisterDTO, registerDTO));
            Console.WriteLine("4. OnDataFlowTurnOn: inputers {0}", activity.Inputers.Count);

            activity.OnSPECTScanCommand(NovelWholebodyAcqAcitivity.StartScanCommand, null);
            activity.OnImageViewChanged(null, null, eImageChangedEventType.eImageChangedEventType_ImageUpdated, null);
            Console.WriteLine("5. OnSPECTScanCommand and OnImageViewChanged sent");

            Console.WriteLine("6. SaveActivityParam: {0}, {1}", activity.SaveActivityParam(strFolder), Path.Combine(strFolder, activity.ActivityUID + ".xml"));

            Console.WriteLine("7. FOVs {0}, zoom {1}, pixel size {2} x {3}, state {4}, body part {5}, operator {6}",
                activity.SPECTScanParam.wbStopCriteria.nNumberOfFOV_WB, activity.SPECTScanParam.detectorImageParam.dZoom,
                activity.PixelSizeX, activity.PixelSizeY, activity.AcqState,
                activity.SPECTScanParam.genenralScanParam.strBodyPart, activity.SPECTScanParam.genenralScanParam.strOperName);
            return 0;
        }
    }
}
