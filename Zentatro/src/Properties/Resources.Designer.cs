namespace Zentatro.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Zentatro.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap close {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("close", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap close1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("close1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap upgrade {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("upgrade", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap upgrade1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("upgrade1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap zentatro_pop_up2 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("zentatro_pop_up2", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap whatsthis {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("whatsthis", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap limit1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("limit1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap multi_convert1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("multi_convert1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap success1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("success1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap ocr1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ocr1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap queue1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("queue1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap pop_up_speed1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pop_up_speed1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap pop_up_ocr1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pop_up_ocr1", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap pop_up_multi_convert1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pop_up_multi_convert1", resourceCulture)));
            }
        }
    }
}
