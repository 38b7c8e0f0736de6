using System.Drawing;
using System.IO;

namespace AlveNix.Cag.Core.Agent
{
    public class UIBrand
    {
        private readonly string _brandDir;

        public UIBrand(string brandDir)
        {
            _brandDir = brandDir;
        }

        // A new image at each read: the caller disposes it. Null where the brand has no logo.
        public Image PrimaryLogo
        {
            get
            {
                var path = Path.Combine(_brandDir, "PrimaryLogo.png");
                // Image.FromFile keeps the file open until the image is disposed, so a logo that
                // is never disposed blocks replacing the file.
                return File.Exists(path) ? Image.FromFile(path) : null;
            }
        }
    }
}
