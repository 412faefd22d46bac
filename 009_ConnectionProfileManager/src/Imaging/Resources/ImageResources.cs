namespace Imaging.Resources
{
    using System.Resources;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ImageResources
    {
        private static System.Resources.ResourceManager resourceManager;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ImageResources()
        {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (object.ReferenceEquals(resourceManager, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager(ResourceKeys.GetString(16737), typeof(ImageResources).Assembly);
                    resourceManager = temp;
                }
                return resourceManager;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap1()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16808), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap2()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16835), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap3()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16862), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap4()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16907), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap5()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16952), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap6()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(16997), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap7()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(17034), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap8()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(17071), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetBitmap9()
        {
            object obj = ResourceManager.GetObject(ResourceKeys.GetString(17108), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
}
