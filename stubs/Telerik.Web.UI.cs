// Stand-in for Telerik.Web.UI's RadAsyncUpload, which can't be had here: a plain file input whose
// UploadedFiles are the files posted with it. It makes its form multipart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public class UploadedFile
    {
        private HttpPostedFile postedFile;

        public UploadedFile(HttpPostedFile file)
        {
            postedFile = file;
        }

        public string FileName
        {
            get { return Path.GetFileName(postedFile.FileName); }
        }

        public void SaveAs(string fileName)
        {
            postedFile.SaveAs(fileName);
        }
    }

    public class RadAsyncUpload : Control
    {
        /// <summary>
        /// Files come only from this postback's form, unlike Telerik, which uploads them
        /// asynchronously beforehand.
        /// </summary>
        public List<UploadedFile> UploadedFiles
        {
            get
            {
                List<UploadedFile> _files = new List<UploadedFile>();
                HttpFileCollection _posted = Context.Request.Files;
                for (int i = 0; i < _posted.Count; i++)
                    if (_posted.GetKey(i) == UniqueID && _posted[i].ContentLength > 0)
                        _files.Add(new UploadedFile(_posted[i]));
                return _files;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.Form.Enctype = "multipart/form-data";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"file\" name=\"" + UniqueID + "\" />");
        }
    }
}
