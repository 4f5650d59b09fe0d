/*
 * Gives the control classes typed access to bitmaps embedded in the assembly under the base name
 * "Alririo.Style.Controls.Properties.Resources". One ResourceManager is created on first use and
 * cached in a static field. Each bitmap property asks that manager for an entry by name, passing
 * Culture, and casts the result to Bitmap.
 */
namespace Alririo.Style.Controls.Properties {
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   傳回這個類別所使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first access and reused for every later lookup.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alririo.Style.Controls.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對所有
        ///   使用這個強類型資源類別的資源查閱執行緒。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // This is null by default, and GetObject then looks resources up in the current
                // thread's UI culture.
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查閱 System.Drawing.Bitmap 類型的快取建立 資源。
        /// </summary>
        internal static System.Drawing.Bitmap Button {
            get {
                // When no entry has this name, GetObject returns null and the cast yields a null
                // Bitmap; an entry of another type makes the cast throw.
                object obj = ResourceManager.GetObject("Button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查閱 System.Drawing.Bitmap 類型的快取建立 資源。
        /// </summary>
        internal static System.Drawing.Bitmap ButtonLeft {
            get {
                // The lookup works the same way as Button, keyed by this entry's name.
                object obj = ResourceManager.GetObject("ButtonLeft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查閱 System.Drawing.Bitmap 類型的快取建立 資源。
        /// </summary>
        internal static System.Drawing.Bitmap ButtonRight {
            get {
                object obj = ResourceManager.GetObject("ButtonRight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查閱 System.Drawing.Bitmap 類型的快取建立 資源。
        /// </summary>
        internal static System.Drawing.Bitmap ButtonMiddle {
            get {
                object obj = ResourceManager.GetObject("ButtonMiddle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
