/*
 * Describes one file or folder entry for a list. It takes a path and a folder flag and derives the
 * display name from the last path segment. Files get a one-letter type and a background colour
 * from their extension, while folders get an empty type and a fixed colour. With a null path only
 * IsFolder is set.
 */
using System;
using System.IO;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class FileItemViewModel : BaseItemViewModel
    {
        public FileItemViewModel(string filePath, bool isFolder)
        {
            IsFolder = isFolder;

            // A null path stops here, leaving Name, Path, DocType and TypeBGColor at their
            // defaults.
            if (filePath == null)
                return;

            Path = filePath;
            GetEndPath();

            if (IsFolder)
            {
                DocType = "";
                TypeBGColor = Color.FromHex(GlobalParameter.ON_SCHEDULE_NEW_LIGHT_HEX);
            }
            else
            {
                GetDocType();
            }
        }

        private void GetEndPath()
        {
            // The path must contain '/', because Substring(-1) throws. For example,
            // "/docs/report.xlsx" gives EndPath "/report.xlsx" and Name "report.xlsx", while a
            // trailing slash gives an empty Name.
            int destIndex = Path.LastIndexOf("/");
            EndPath = Path.Substring(destIndex);
            Name = EndPath.Replace("/", "");
        }

        private void GetDocType()
        {
            // The last dot is searched in the whole path, so "/a.b/file" yields ".b/file" and
            // falls to the default. A path with no dot also falls to the default and gets "O".
            int dotIndex = Path.LastIndexOf(".");

            if (dotIndex == -1)
                DocType = "";
            else
                DocType = Path.Substring(dotIndex);

            // The comparison is lowercased, so ".DOCX" maps to "W". Only the listed extensions get
            // W, E, P or I.
            switch (DocType.ToLower())
            {
                case ".txt":
                case ".doc":
                case ".docx":
                    DocType = "W";
                    TypeBGColor = Color.FromHex(GlobalParameter.DOCUMENT_W_BG_HEX);
                    break;
                case ".xls":
                case ".xlsx":
                    DocType = "E";
                    TypeBGColor = Color.FromHex(GlobalParameter.DOCUMENT_E_BG_HEX);
                    break;
                case ".ppt":
                case ".pptx":
                    DocType = "P";
                    TypeBGColor = Color.FromHex(GlobalParameter.DOCUMENT_P_BG_HEX);
                    break;
                case ".png":
                case ".jpg":
                    DocType = "I";
                    TypeBGColor = Color.FromHex(GlobalParameter.DOCUMENT_I_BG_HEX);
                    break;
                default:
                    DocType = "O";
                    TypeBGColor = Color.FromHex(GlobalParameter.ON_SCHEDULE_NEW_BOLD_HEX);
                    break;
            }
        }

        /// <summary>
        /// This public field is set before the null check, so it is the one value a null path still
        /// fills.
        /// </summary>
        public bool IsFolder;
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _path;

        public string Path
        {
            get { return _path; }
            set { SetProperty(ref _path, value); }
        }

        private string _endPath;

        public string EndPath
        {
            get { return _endPath; }
            set { SetProperty(ref _endPath, value); }
        }

        private string _docType;

        public string DocType
        {
            get { return _docType; }
            set { SetProperty(ref _docType, value); }
        }

        private Color _typeBGColor;

        public Color TypeBGColor
        {
            get { return _typeBGColor; }
            set { SetProperty(ref _typeBGColor, value); }
        }
    }
}
