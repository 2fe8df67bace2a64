using App.Resources;
using System.CodeDom.Compiler;

namespace App.Launcher
{
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class GameResources
    {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal GameResources()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("\u00A0.⁛", typeof(GameResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Boton_h
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString285(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Boton_n
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString286(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Cerrar_h
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString287(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap Cerrar_n
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString288(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap CompleteProgress
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString289(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap CurrentProgress
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString290(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap Jugar_d
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString291(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap Jugar_h
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString292(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static System.Drawing.Bitmap Jugar_n
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString293(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MainBackground
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString294(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OptionsBackground
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString295(), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));

            }
        }

        internal static byte[] Usuzi_Font
        {
            get
            {
                object obj = ResourceManager.GetObject(StringTable.GetString273(), resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
