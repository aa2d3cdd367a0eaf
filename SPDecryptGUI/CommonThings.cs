/*
 * Shared helpers for the Windows Forms front end: fixed message texts and the help file name, a
 * path helper that drops the last backslash segment, a check that the help file sits beside the
 * executable, and a tree walk from a node to an ancestor chosen by its SQLDataItem type.
 */
using System;
using System.Windows.Forms;
using SPDecryptSQL;
using System.IO;


namespace SPDecryptGUI
{
    public class CommonThings
    {
        public CommonThings()
        {

        }

        public const string StartUp = "Orbital's Decryptor is reading the configuration file and re-connecting to the SQL server(s). This process can take a minute or two, especially if one or more of the SQL Servers cannot be connected to.";
        public const string NoServers = "There are currently no servers in the list.\n Please right-click the Decryptor Root node or select the 'Connect to a SQL Server' item in the 'Action' menu to add a server to the list";
        public const string helpFileLoc = "Orbitals SQL Decryptor.chm";

        /// <summary>
        /// strips the end off a string to get it's file name or location
        /// </summary>
        /// <param name="fileName">string: file name or location that needs stripping</param>
        /// <returns>string</returns>
        public static string StripFileName(string fileName)
        {
            // Splitting on backslash gives the final segment, e.g. C:\dir\file.txt yields
            // \file.txt and returns C:\dir; a name with no backslash does not end with the
            // prefixed piece, so it comes back unchanged, and a trailing backslash strips only
            // that backslash.
            string[] splittedString = fileName.Split('\\');
            string lastPart = "\\" + splittedString[splittedString.GetUpperBound(0)];
            return fileName.EndsWith(lastPart) ? fileName.Substring(0, fileName.Length - lastPart.Length) : fileName;
        }

        public static bool CheckHelpFile(System.Windows.Forms.Form parentForm)
        {
            // The help file is looked up only in the startup folder; when absent, the error box is
            // owned by parentForm and the caller gets false.
            if (!File.Exists(Application.StartupPath + @"\" + helpFileLoc))
            {
                MessageBox.Show(parentForm, "The help file could not be found in the working directory. Please reinstall the application", "Missing Help File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
            
        }

        public static TreeNode GetServerNode(ref TreeNode tNode)
        {
            // Tag must hold an SQLDataItem or the cast throws; each case climbs a fixed number of
            // Parent links for that type, and unknown types return null.
            switch (((SQLDataItem)tNode.Tag).ItemType)
            {
                case SQLDataItemType.Server:
                case SQLDataItemType.Site:
                    return tNode.Parent;
                case SQLDataItemType.Application:
                case SQLDataItemType.Item:
                case SQLDataItemType.SiteFields:
                    return tNode.Parent.Parent.Parent;
                case SQLDataItemType.ViewFields:
                    return tNode.Parent.Parent.Parent.Parent;
                case SQLDataItemType.AppFields:
                case SQLDataItemType.AppLogs:
                case SQLDataItemType.ItemFields:
                case SQLDataItemType.Version:
                    return tNode.Parent.Parent;
                default:
                    return null;

            }
        }

    }
}
