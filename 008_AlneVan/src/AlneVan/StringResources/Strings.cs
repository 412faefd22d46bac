/*
 * Strongly-typed access to the texts in Strings.resx, in the style of the designer-generated
 * resource classes.
 */
namespace AlneVan.StringResources
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings
    {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("AlneVan.StringResources.Strings", typeof(Strings).Assembly);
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

        internal static string AddAutomatedTransferRules
        {
            get
            {
                return ResourceManager.GetString("AddAutomatedTransferRules", resourceCulture);
            }
        }

        internal static string Between
        {
            get
            {
                return ResourceManager.GetString("Between", resourceCulture);
            }
        }

        internal static string ConnectionFailed
        {
            get
            {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }

        internal static string ConnectionRefused
        {
            get
            {
                return ResourceManager.GetString("ConnectionRefused", resourceCulture);
            }
        }

        internal static string ConnectionTimeout
        {
            get
            {
                return ResourceManager.GetString("ConnectionTimeout", resourceCulture);
            }
        }

        internal static string DeleteProfile
        {
            get
            {
                return ResourceManager.GetString("DeleteProfile", resourceCulture);
            }
        }

        internal static string DuplicateProfile
        {
            get
            {
                return ResourceManager.GetString("DuplicateProfile", resourceCulture);
            }
        }

        internal static string EditProfile
        {
            get
            {
                return ResourceManager.GetString("EditProfile", resourceCulture);
            }
        }

        internal static string EqualTo
        {
            get
            {
                return ResourceManager.GetString("EqualTo", resourceCulture);
            }
        }

        internal static string GreaterThan
        {
            get
            {
                return ResourceManager.GetString("GreaterThan", resourceCulture);
            }
        }

        internal static string IncorrectPrivateKeyDetails
        {
            get
            {
                return ResourceManager.GetString("IncorrectPrivateKeyDetails", resourceCulture);
            }
        }

        internal static string LesserThan
        {
            get
            {
                return ResourceManager.GetString("LesserThan", resourceCulture);
            }
        }

        internal static string OpenFileManager
        {
            get
            {
                return ResourceManager.GetString("OpenFileManager", resourceCulture);
            }
        }

        internal static string PasswordAuthenticationNotSupported
        {
            get
            {
                return ResourceManager.GetString("PasswordAuthenticationNotSupported", resourceCulture);
            }
        }

        internal static string PleaseSelectBothAuthenticationMethods
        {
            get
            {
                return ResourceManager.GetString("PleaseSelectBothAuthenticationMethods", resourceCulture);
            }
        }

        internal static string PrivateKeyNotFound
        {
            get
            {
                return ResourceManager.GetString("PrivateKeyNotFound", resourceCulture);
            }
        }

        internal static string ProfileInformation2
        {
            get
            {
                return ResourceManager.GetString("ProfileInformation2", resourceCulture);
            }
        }

        internal static string ProxyServerDidNotRespond
        {
            get
            {
                return ResourceManager.GetString("ProxyServerDidNotRespond", resourceCulture);
            }
        }

        internal static string RenameProfile
        {
            get
            {
                return ResourceManager.GetString("RenameProfile", resourceCulture);
            }
        }

        internal static string SelectItem
        {
            get
            {
                return ResourceManager.GetString("SelectItem", resourceCulture);
            }
        }

        internal static string UnableToStartTransfer
        {
            get
            {
                return ResourceManager.GetString("UnableToStartTransfer", resourceCulture);
            }
        }

        internal static string WrongUsernameOrPasswordForFtpServer
        {
            get
            {
                return ResourceManager.GetString("WrongUsernameOrPasswordForFtpServer", resourceCulture);
            }
        }

        internal static string WrongUsernameOrPasswordForProxyServer
        {
            get
            {
                return ResourceManager.GetString("WrongUsernameOrPasswordForProxyServer", resourceCulture);
            }
        }
    }
}
