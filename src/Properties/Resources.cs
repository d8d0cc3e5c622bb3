using System.Drawing;
using System.Reflection;

namespace Cydebex.Interop.Properties
{
    /// <summary>
    /// The toolbar images, embedded in the assembly. The art is missing: each is a blank 32x32
    /// placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Oxygen_Icons_org_Oxygen_Actions_list_add_32 => Load("list-add-32.png");

        internal static Bitmap Oxygen_Icons_org_Oxygen_Actions_list_remove_32 => Load("list-remove-32.png");

        internal static Bitmap Oxygen_Icons_org_Oxygen_Actions_document_edit_32 => Load("document-edit-32.png");

        private static Bitmap Load(string name) => new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
    }
}
