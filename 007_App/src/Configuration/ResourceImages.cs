using System.Drawing;
using System.Reflection;

namespace Configuration
{
    /// <summary>
    /// Images embedded as SelsaTiaGui.Resources.*.
    /// </summary>
    internal static class ResourceImages
    {
        internal static Image Load(string name)
        {
            return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("SelsaTiaGui.Resources." + name));
        }

        /// <summary>The "FrontendconfigSize" button's picture.</summary>
        internal static Image ConfigSizeImage()
        {
            return Load("ConfigSize.png");
        }
    }
}
