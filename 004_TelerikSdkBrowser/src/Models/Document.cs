/*
 * Describes a documentation entry whose ActualPath and Image are derived from Path through the
 * shared DocumentUtils instance. Only the Path setter recomputes them, and only when the value
 * changes; until Path is set, both stay null.
 */
using System.Windows.Media;
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Models
{
    public class Document
    {
        string actualPath;
        string path;
        string name;
        string descr;
        string url;
        ImageSource image;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // The equality checks in these setters only skip redundant assignments; no change
                // notification is raised.
                if (value != this.name)
                {
                    this.name = value;
                }
            }
        }

        public string Description
        {
            get
            {
                return this.descr;
            }

            set
            {
                if (value != this.descr)
                {
                    this.descr = value;
                }
            }
        }

        public string Path
        {
            get
            {
                return this.path;
            }

            set
            {
                if (value != this.path)
                {
                    this.path = value;
                    // ActualPath is refreshed before the image, so if GetImage reads ActualPath
                    // from the object it is given, it gets the new value.
                    this.UpdateActualPath();
                    this.UpdateImage();
                }
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                if (value != this.url)
                {
                    this.url = value;
                }
            }
        }

        public string ActualPath
        {
            get
            {
                return this.actualPath;
            }
        }


        public ImageSource Image
        {
            get
            {
                return this.image;
            }
        }

        private void UpdateActualPath()
        {
            this.actualPath = DocumentUtils.Instance.GetActualPath(this.Path);
        }

        private void UpdateImage()
        {
            this.image = DocumentUtils.Instance.GetImage(this);
        }
    }
}
