namespace App.Resources
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class LocalizedStrings
    {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedStrings()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("App.Resources.LocalizedStrings", typeof(LocalizedStrings).Assembly);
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


        internal static string LocalizedText001()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(322), resourceCulture);
        }

        internal static string LocalizedText002()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(364), resourceCulture);
        }

        internal static string LocalizedText003()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(396), resourceCulture);
        }

        internal static string LocalizedText004()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(482), resourceCulture);
        }

        internal static string LocalizedText005()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(572), resourceCulture);
        }

        internal static string LocalizedText006()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(644), resourceCulture);
        }

        internal static string LocalizedText007()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(752), resourceCulture);
        }

        internal static string LocalizedText008()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(850), resourceCulture);
        }

        internal static string LocalizedText009()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(898), resourceCulture);
        }

        internal static string LocalizedText010()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(982), resourceCulture);
        }

        internal static string LocalizedText011()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1020), resourceCulture);
        }

        internal static string LocalizedText012()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1064), resourceCulture);
        }

        internal static string LocalizedText013()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1138), resourceCulture);
        }

        internal static string LocalizedText014()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1206), resourceCulture);
        }

        internal static string LocalizedText015()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1260), resourceCulture);
        }

        internal static string LocalizedText016()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1320), resourceCulture);
        }

        internal static string LocalizedText017()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1358), resourceCulture);
        }

        internal static string LocalizedText018()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1400), resourceCulture);
        }

        internal static string LocalizedText019()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1428), resourceCulture);
        }

        internal static string LocalizedText020()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1472), resourceCulture);
        }

        internal static string LocalizedText021()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1500), resourceCulture);
        }

        internal static string LocalizedText022()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1556), resourceCulture);
        }

        internal static string LocalizedText023()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1650), resourceCulture);
        }

        internal static string LocalizedText024()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1710), resourceCulture);
        }

        internal static string LocalizedText025()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1788), resourceCulture);
        }

        internal static string LocalizedText026()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1854), resourceCulture);
        }

        internal static string LocalizedText027()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1886), resourceCulture);
        }

        internal static string LocalizedText028()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1952), resourceCulture);
        }

        internal static string LocalizedText029()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(1982), resourceCulture);
        }

        internal static string LocalizedText030()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2040), resourceCulture);
        }

        internal static string LocalizedText031()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2096), resourceCulture);
        }

        internal static string LocalizedText032()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2192), resourceCulture);
        }

        internal static string LocalizedText033()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2256), resourceCulture);
        }

        internal static string LocalizedText034()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2322), resourceCulture);
        }

        internal static string LocalizedText035()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2394), resourceCulture);
        }

        internal static string LocalizedText036()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2464), resourceCulture);
        }

        internal static string LocalizedText037()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2502), resourceCulture);
        }

        internal static string LocalizedText038()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2630), resourceCulture);
        }

        internal static string LocalizedText039()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2752), resourceCulture);
        }

        internal static string LocalizedText040()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2886), resourceCulture);
        }

        internal static string LocalizedText041()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(2984), resourceCulture);
        }

        internal static string LocalizedText042()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3060), resourceCulture);
        }

        internal static string LocalizedText043()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3164), resourceCulture);
        }

        internal static string LocalizedText044()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3232), resourceCulture);
        }

        internal static string LocalizedText045()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3342), resourceCulture);
        }

        internal static string LocalizedText046()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3450), resourceCulture);
        }

        internal static string LocalizedText047()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3552), resourceCulture);
        }

        internal static string LocalizedText048()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3602), resourceCulture);
        }

        internal static string LocalizedText049()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3656), resourceCulture);
        }

        internal static string LocalizedText050()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3746), resourceCulture);
        }

        internal static string LocalizedText051()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3792), resourceCulture);
        }

        internal static string LocalizedText052()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3852), resourceCulture);
        }

        internal static string LocalizedText053()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3894), resourceCulture);
        }

        internal static string LocalizedText054()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3930), resourceCulture);
        }

        internal static string LocalizedText055()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(3978), resourceCulture);
        }

        internal static string LocalizedText056()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4052), resourceCulture);
        }

        internal static string LocalizedText057()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4136), resourceCulture);
        }

        internal static string LocalizedText058()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4258), resourceCulture);
        }

        internal static string LocalizedText059()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4368), resourceCulture);
        }

        internal static string LocalizedText060()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4452), resourceCulture);
        }

        internal static string LocalizedText061()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4544), resourceCulture);
        }

        internal static string LocalizedText062()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4646), resourceCulture);
        }

        internal static string LocalizedText063()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4710), resourceCulture);
        }

        internal static string LocalizedText064()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4778), resourceCulture);
        }

        internal static string LocalizedText065()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4856), resourceCulture);
        }

        internal static string LocalizedText066()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(4936), resourceCulture);
        }

        internal static string LocalizedText067()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5002), resourceCulture);
        }

        internal static string LocalizedText068()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5076), resourceCulture);
        }

        internal static string LocalizedText069()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5158), resourceCulture);
        }

        internal static string LocalizedText070()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5228), resourceCulture);
        }

        internal static string LocalizedText071()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5264), resourceCulture);
        }

        internal static string LocalizedText072()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5298), resourceCulture);
        }

        internal static string LocalizedText073()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5372), resourceCulture);
        }

        internal static string LocalizedText074()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5464), resourceCulture);
        }

        internal static string LocalizedText075()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5566), resourceCulture);
        }

        internal static string LocalizedText076()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5668), resourceCulture);
        }

        internal static string LocalizedText077()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5812), resourceCulture);
        }

        internal static string LocalizedText078()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(5938), resourceCulture);
        }

        internal static string LocalizedText079()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6044), resourceCulture);
        }

        internal static string LocalizedText080()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6168), resourceCulture);
        }

        internal static string LocalizedText081()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6300), resourceCulture);
        }

        internal static string LocalizedText082()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6452), resourceCulture);
        }

        internal static string LocalizedText083()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6574), resourceCulture);
        }

        internal static string LocalizedText084()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6738), resourceCulture);
        }

        internal static string LocalizedText085()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6854), resourceCulture);
        }

        internal static string LocalizedText086()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6926), resourceCulture);
        }

        internal static string LocalizedText087()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(6998), resourceCulture);
        }

        internal static string LocalizedText088()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7086), resourceCulture);
        }

        internal static string LocalizedText089()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7142), resourceCulture);
        }

        internal static string LocalizedText090()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7188), resourceCulture);
        }

        internal static string LocalizedText091()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7302), resourceCulture);
        }

        internal static string LocalizedText092()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7390), resourceCulture);
        }

        internal static string LocalizedText093()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7466), resourceCulture);
        }

        internal static string LocalizedText094()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7540), resourceCulture);
        }

        internal static string LocalizedText095()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7616), resourceCulture);
        }

        internal static string LocalizedText096()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7686), resourceCulture);
        }

        internal static string LocalizedText097()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7766), resourceCulture);
        }

        internal static string LocalizedText098()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7836), resourceCulture);
        }

        internal static string LocalizedText099()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7902), resourceCulture);
        }

        internal static string LocalizedText100()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(7980), resourceCulture);
        }

        internal static string LocalizedText101()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(8076), resourceCulture);
        }

        internal static string LocalizedText102()
        {
            return ResourceManager.GetString(ResourceLookup.StringLookup.DecodeString(8158), resourceCulture);
        }

        internal static string CtWOKOTS9P()
        {
            return ResourceManager.GetString("CtWOKOTS9P", resourceCulture);
        }

        internal static string DREoSixpi0()
        {
            return ResourceManager.GetString("DREoSixpi0", resourceCulture);
        }

        internal static string Epuory6V3h()
        {
            return ResourceManager.GetString("Epuory6V3h", resourceCulture);
        }

        internal static string n1phtcyQrL()
        {
            return ResourceManager.GetString("n1phtcyQrL", resourceCulture);
        }

        internal static string PinhTUASrq()
        {
            return ResourceManager.GetString("PinhTUASrq", resourceCulture);
        }

        internal static string YouDoNotHaveWritePermissionForSelectedFile()
        {
            return ResourceManager.GetString("YouDoNotHaveWritePermissionForSelectedFile", resourceCulture);
        }
    }
}
