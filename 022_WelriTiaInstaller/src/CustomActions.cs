/*
 * Registers the installed executable as a Power BI Desktop external tool. It writes a JSON
 * descriptor to the shared External Tools folder, built from an embedded template with its "path"
 * set to the executable in the install folder.
 */
using Microsoft.Deployment.WindowsInstaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace WelriTia.Installer
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult RegisterWithPowerBI(Session session)
        {
            session.Log("Begin RegisterWithPowerBI");
            try
            {
                // INSTALLFOLDER is read from CustomActionData rather than from a session property,
                // so the scheduling step must pass it in.
                var installFolder = session.CustomActionData["INSTALLFOLDER"];

                var target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "Microsoft Shared", "Power BI Desktop", "External Tools");
                // Does nothing if the folder already exists.
                Directory.CreateDirectory(target);

                var jsonFile = Path.Combine(target, "garvotix.pbitool.json");
                var exeFile = Path.Combine(installFolder, "garvotix.exe");

                var json = JObject.Parse(Resources.PbiToolJson);
                json["path"] = exeFile;

                // Overwrites any existing descriptor, so reinstalling refreshes the path.
                File.WriteAllText(jsonFile, json.ToString(Formatting.Indented));
                return ActionResult.Success;
            }
            catch (Exception e)
            {
                session.Log("Error while registering external tool with Power BI: " + e.Message);
                return ActionResult.NotExecuted;
            }
        }
    }
}
