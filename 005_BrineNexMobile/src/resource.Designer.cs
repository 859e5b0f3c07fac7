#pragma warning disable 1591

namespace BrineNex.Mobile
{
	/// <summary>
	///  Fake Resource class in order to avoid errors in the C# project when compiling
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]    
    public partial class Resource {
        public partial class Layout {
            public static int Layout_DhwInfo {
                get {
                    return 2131492951;
                }
            }
            public static int ListItem_DhwMode {
                get {
                    return 2131492953;
                }
            }
        }

        public partial class String {
            public static int MenuDHW {
                get {
                    return 2131886335;
                }
            }
            public static int LblTankChargeMode {
                get {
                    return 2131886337;
                }
            }
            public static int MsgWarning {
                get {
                    return 2131886639;
                }
            }
            public static int Err_Reduced_Control_Info {
                get {
                    return 2131886143;
                }
            }
            public static int LblBoostDhw {
                get {
                    return 2131887460;
                }
            }
            public static int LblBoostDhwInfo {
                get {
                    return 2131887459;
                }
            }
            public static int LblOff {
                get {
                    return 2131886816;
                }
            }
            public static int LblOn {
                get {
                    return 2131886821;
                }
            }
            public static int LblDhwMode {
                get {
                    return 2131886322;
                }
            }
        }

        public partial class Id {
            public static int LytDhwBoost {
                get {
                    return 2131296930;
                }
            }
            public static int TxtDhwBoostSubtitle {
                get {
                    return 2131297485;
                }
            }
            public static int LytTankChargeMode {
                get {
                    return 2131297050;
                }
            }
            public static int TxtTankChargeModeSubtitle {
                get {
                    return 2131297633;
                }
            }
            public static int LytMode {
                get {
                    return 2131296887;
                }
            }
            public static int TxtModeValue {
                get {
                    return 2131297421;
                }
            }
            public static int ImgModalityAccordionArrow {
                get {
                    return 2131296763;
                }
            }
            public static int LytStorageTemp {
                get {
                    return 2131297046;
                }
            }
            public static int TxtStorageTemp {
                get {
                    return 2131297622;
                }
            }
            public static int LytTemp {
                get {
                    return 2131296889;
                }
            }
            public static int TxtTempValue {
                get {
                    return 2131297423;
                }
            }
            public static int TxtTemperatureCard {
                get {
                    return 2131297635;
                }
            }
            public static int SwipeGesture {
                get {
                    return 2131297327;
                }
            }
            public static int LytOtherSettingsContainer {
                get {
                    return 2131296995;
                }
            }
            public static int LblModalityItem {
                get {
                    return 2131297643;
                }
            }
            public static int RdbModalityItem {
                get {
                    return 2131297218;
                }
            }
        }
    }
}
#pragma warning restore 1591
