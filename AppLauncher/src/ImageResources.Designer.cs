using System.Drawing;
using App.Resources;

namespace App.Launcher
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ImageResources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ImageResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("\u00A0.\u2061", typeof(ImageResources).Assembly);
                    resourceMan = temp;
                }
                
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static Bitmap MainBackground
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString294(), resourceCulture)));
            }
        }

        internal static Bitmap OptionsBackground
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString295(), resourceCulture)));
            }
        }

        internal static Bitmap MainImage
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString302(), resourceCulture)));
            }
        }
        
        internal static Bitmap Button_d
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString299(), resourceCulture)));
            }
        }

        internal static Bitmap Button_h
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString300(), resourceCulture)));
            }
        }

        internal static Bitmap Button_n
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString301(), resourceCulture)));
            }
        }

        internal static Bitmap Jugar_n
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString293(), resourceCulture)));
            }
        }

        internal static Bitmap Jugar_d
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString291(), resourceCulture)));
            }
        }

        internal static Bitmap Jugar_h
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString292(), resourceCulture)));
            }
        }

        internal static Bitmap Jugar_c
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString354(), resourceCulture)));
            }
        }

        internal static Bitmap Config_n
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString355(), resourceCulture)));
            }
        }

        internal static Bitmap Config_h
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString356(), resourceCulture)));
            }
        }

        internal static Bitmap Config_c
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString357(), resourceCulture)));
            }
        }

        internal static Bitmap Cerrar_n
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString288(), resourceCulture)));
            }
        }

        internal static Bitmap Cerrar_h
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString287(), resourceCulture)));
            }
        }

        internal static Bitmap Cerrar_c
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString358(), resourceCulture)));
            }
        }

        internal static Bitmap MuLogo
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString359(), resourceCulture)));
            }
        }

        internal static Bitmap CurrentProgress
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString290(), resourceCulture)));
            }
        }

        internal static Bitmap CompleteProgress
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject(StringTable.GetString289(), resourceCulture)));
            }
        }
    }
}