namespace WelriTia {
  
  
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static class DesignerStrings {
        
        private static global::System.Resources.ResourceManager s_resourceManager;
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        private static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(s_resourceManager, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelriTia.Resources.DesignerStrings", typeof(DesignerStrings).Assembly);
                    s_resourceManager = temp;
                }
                return s_resourceManager;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Purchase license....
        /// </summary>
        internal static string AboutForm_btnPurchase_Text {
            get {
                return ResourceManager.GetString("AboutForm_btnPurchase_Text") ?? "Purchase license...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License details.
        /// </summary>
        internal static string AboutForm_groupControl1_Text {
            get {
                return ResourceManager.GetString("AboutForm_groupControl1_Text") ?? "License details";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Session ID:.
        /// </summary>
        internal static string AboutForm_label1_Text {
            get {
                return ResourceManager.GetString("AboutForm_label1_Text") ?? "Session ID:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Build 3.0.1234.56789.
        /// </summary>
        internal static string AboutForm_lblBuild_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblBuild_Text") ?? "Build 3.0.1234.56789";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change license key....
        /// </summary>
        internal static string AboutForm_lblChangeLicenseKey_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblChangeLicenseKey_Text") ?? "Change license key...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to remove the WelriTia 3 license key assigned on this machine, and launch the activation wizard anew..
        /// </summary>
        internal static string AboutForm_lblChangeLicenseKey_ToolTip {
            get {
                return ResourceManager.GetString("AboutForm_lblChangeLicenseKey_ToolTip") ?? "Click here to remove the WelriTia 3 license key assigned on this machine, and launch the activation wizard anew.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to © 2021 WelriTia ApS.
        /// </summary>
        internal static string AboutForm_lblCopyright_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblCopyright_Text") ?? "© 2021 WelriTia ApS";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Optimizer redemption code....
        /// </summary>
        internal static string AboutForm_lblDaxOptimizerRedemptionCode_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblDaxOptimizerRedemptionCode_Text") ?? "DAX Optimizer redemption code...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WelriTia 3 Enterprise Edition users are eligible for a free DAX Optimizer license. Click here to obtain a redemption code..
        /// </summary>
        internal static string AboutForm_lblDaxOptimizerRedemptionCode_ToolTip {
            get {
                return ResourceManager.GetString("AboutForm_lblDaxOptimizerRedemptionCode_ToolTip") ?? "WelriTia 3 Enterprise Edition users are eligible for a free DAX Optimizer license. Click here to obtain a redemption code.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WelriTia 3 Enterprise Edition.
        /// </summary>
        internal static string AboutForm_lblEdition_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblEdition_Text") ?? "WelriTia 3 Enterprise Edition";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Installation details&gt;.
        /// </summary>
        internal static string AboutForm_lblLicenseInstallationDetails_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblLicenseInstallationDetails_Text") ?? "<Installation details>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License terms.
        /// </summary>
        internal static string AboutForm_lblLicenseTerms_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblLicenseTerms_Text") ?? "License terms";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Licensee&gt;.
        /// </summary>
        internal static string AboutForm_lblLicenseTo_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblLicenseTo_Text") ?? "<Licensee>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;License type&gt;.
        /// </summary>
        internal static string AboutForm_lblLicenseType_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblLicenseType_Text") ?? "<License type>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privacy policy.
        /// </summary>
        internal static string AboutForm_lblPrivacyPolicy_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblPrivacyPolicy_Text") ?? "Privacy policy";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WelriTia 3.
        /// </summary>
        internal static string AboutForm_lblTitle_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblTitle_Text") ?? "WelriTia 3";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Website.
        /// </summary>
        internal static string AboutForm_lblWebsite_Text {
            get {
                return ResourceManager.GetString("AboutForm_lblWebsite_Text") ?? "Website";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string AboutForm_picBackground_Properties_NullText {
            get {
                return ResourceManager.GetString("AboutForm_picBackground_Properties_NullText") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string AboutForm_picLogo_Properties_NullText {
            get {
                return ResourceManager.GetString("AboutForm_picLogo_Properties_NullText") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_0 {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_0") ?? "None";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Public.
        /// </summary>
        internal static string AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_1 {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_1") ?? "Public";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organizational.
        /// </summary>
        internal static string AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_2 {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_2") ?? "Organizational";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Private.
        /// </summary>
        internal static string AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_3 {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_cmbPrivacyLevel_Properties_Items_3") ?? "Private";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credentials.
        /// </summary>
        internal static string AccountKeyPrompt_grpMain_Text {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_grpMain_Text") ?? "Credentials";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string AccountKeyPrompt_layoutControl1_Text {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account Key:.
        /// </summary>
        internal static string AccountKeyPrompt_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_layoutControlItem3_Text") ?? "Account Key:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privacy Level:.
        /// </summary>
        internal static string AccountKeyPrompt_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("AccountKeyPrompt_layoutControlItem4_Text") ?? "Privacy Level:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this box if you would like to receive e-mails with important updates and information regarding WelriTia 3..
        /// </summary>
        internal static string ActivationWizard_chkConsent_Properties_Caption {
            get {
                return ResourceManager.GetString("ActivationWizard_chkConsent_Properties_Caption") ?? "Check this box if you would like to receive e-mails with important updates and information regarding WelriTia 3.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter license key (25 characters, hyphens will be added automatically):.
        /// </summary>
        internal static string ActivationWizard_labelControl1_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl1_Text") ?? "Enter license key (25 characters, hyphens will be added automatically):";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paste your activation key here:.
        /// </summary>
        internal static string ActivationWizard_labelControl2_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl2_Text") ?? "Paste your activation key here:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you have not previously used WelriTia 3, you are eligible to evaluate the product for 30 days. To start your 30 day trial period, please provide the information requested below.&lt;br&gt;&lt;br&gt;Please note that this operation requires internet connectivity. If you do not have internet connectivity on this machine, please &lt;href=mailto:sales@vendor.example&gt;contact sales&lt;/href&gt; to request a trial license key..
        /// </summary>
        internal static string ActivationWizard_labelControl3_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl3_Text") ?? "If you have not previously used WelriTia 3, you are eligible to evaluate the product for 30 days. To start your 30 day trial period, please provide the information requested below.<br><br>Please note that this operation requires internet connectivity. If you do not have internet connectivity on this machine, please <href=mailto:sales@vendor.example>contact sales</href> to request a trial license key.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To start the trial, please enter your e-mail address:.
        /// </summary>
        internal static string ActivationWizard_labelControl4_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl4_Text") ?? "To start the trial, please enter your e-mail address:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;href=https://link.vendor.example/welritia-privacy&gt;Privacy policy&lt;/href&gt;.
        /// </summary>
        internal static string ActivationWizard_labelControl5_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl5_Text") ?? "<href=https://link.vendor.example/welritia-privacy>Privacy policy</href>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The e-mail address you enter is used for verification purposes only..
        /// </summary>
        internal static string ActivationWizard_labelControl6_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_labelControl6_Text") ?? "The e-mail address you enter is used for verification purposes only.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Details).
        /// </summary>
        internal static string ActivationWizard_lblActivationFailedDetails_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_lblActivationFailedDetails_Text") ?? "(Details)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please specify your e-mail address:.
        /// </summary>
        internal static string ActivationWizard_lblEmail_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_lblEmail_Text") ?? "Please specify your e-mail address:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid license key. Please try again..
        /// </summary>
        internal static string ActivationWizard_lblInvalid_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_lblInvalid_Text") ?? "Invalid license key. Please try again.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open a web browser and navigate to the URL below, or &lt;href=&quot;&quot;&gt;click here&lt;/href&gt;:.
        /// </summary>
        internal static string ActivationWizard_lblUrl_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_lblUrl_Text") ?? "Open a web browser and navigate to the URL below, or <href=\"\">click here</href>:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to open the URL shown below in your default web browser.
        /// </summary>
        internal static string ActivationWizard_lblUrl_ToolTip {
            get {
                return ResourceManager.GetString("ActivationWizard_lblUrl_ToolTip") ?? "Click to open the URL shown below in your default web browser";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I already have a license key.
        /// </summary>
        internal static string ActivationWizard_rdgCreateEvaluationLicense_Properties_Items_0_description {
            get {
                return ResourceManager.GetString("ActivationWizard_rdgCreateEvaluationLicense_Properties_Items_0_description") ?? "I already have a license key";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start a 30 day evaluation (Internet connection required).
        /// </summary>
        internal static string ActivationWizard_rdgCreateEvaluationLicense_Properties_Items_1_description {
            get {
                return ResourceManager.GetString("ActivationWizard_rdgCreateEvaluationLicense_Properties_Items_1_description") ?? "Start a 30 day evaluation (Internet connection required)";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Product Activation.
        /// </summary>
        internal static string ActivationWizard_this_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_this_Text") ?? "Product Activation";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Product Activation.
        /// </summary>
        internal static string ActivationWizard_wizardControl1_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wizardControl1_Text") ?? "Product Activation";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Activation failed.
        /// </summary>
        internal static string ActivationWizard_wpActivationFailed_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpActivationFailed_Text") ?? "Activation failed";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Provide license details.
        /// </summary>
        internal static string ActivationWizard_wpEnterLicenseDetails_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpEnterLicenseDetails_Text") ?? "Provide license details";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Activate WelriTia 3.
        /// </summary>
        internal static string ActivationWizard_wpIntroduction_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpIntroduction_Text") ?? "Activate WelriTia 3";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manual activation required.
        /// </summary>
        internal static string ActivationWizard_wpManualActivationRequired_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpManualActivationRequired_Text") ?? "Manual activation required";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Start 30-day evaluation.
        /// </summary>
        internal static string ActivationWizard_wpStartEvaluation_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpStartEvaluation_Text") ?? "Start 30-day evaluation";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WelriTia 3 successfully activated!.
        /// </summary>
        internal static string ActivationWizard_wpSuccessfulActivation_Text {
            get {
                return ResourceManager.GetString("ActivationWizard_wpSuccessfulActivation_Text") ?? "WelriTia 3 successfully activated!";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string AiChatView_bar1_Text {
            get {
                return ResourceManager.GetString("AiChatView_bar1_Text") ?? "Tools";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to barConversations.
        /// </summary>
        internal static string AiChatView_barConversations_Caption {
            get {
                return ResourceManager.GetString("AiChatView_barConversations_Caption") ?? "barConversations";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete conversation.
        /// </summary>
        internal static string AiChatView_btnDelete_Caption {
            get {
                return ResourceManager.GetString("AiChatView_btnDelete_Caption") ?? "Delete conversation";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New conversation.
        /// </summary>
        internal static string AiChatView_btnNew_Caption {
            get {
                return ResourceManager.GetString("AiChatView_btnNew_Caption") ?? "New conversation";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Custom Instructions Folder.
        /// </summary>
        internal static string AiChatView_btnOpenSkills_Caption {
            get {
                return ResourceManager.GetString("AiChatView_btnOpenSkills_Caption") ?? "Open Custom Instructions Folder";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to AI Assistant Settings.
        /// </summary>
        internal static string AiChatView_btnSettings_Caption {
            get {
                return ResourceManager.GetString("AiChatView_btnSettings_Caption") ?? "AI Assistant Settings";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbar Name:.
        /// </summary>
        internal static string BarForm_labelControlToolbarName_Text {
            get {
                return ResourceManager.GetString("BarForm_labelControlToolbarName_Text") ?? "Toolbar Name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string BarForm_simpleButtonCancel_Text {
            get {
                return ResourceManager.GetString("BarForm_simpleButtonCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string BarForm_simpleButtonOk_Text {
            get {
                return ResourceManager.GetString("BarForm_simpleButtonOk_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Toolbar.
        /// </summary>
        internal static string BarForm_this_Text {
            get {
                return ResourceManager.GetString("BarForm_this_Text") ?? "New Toolbar";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match case.
        /// </summary>
        internal static string BatchRenameDialog_chkMatchCase_Properties_Caption {
            get {
                return ResourceManager.GetString("BatchRenameDialog_chkMatchCase_Properties_Caption") ?? "Match case";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use regular expressions.
        /// </summary>
        internal static string BatchRenameDialog_chkRegEx_Properties_Caption {
            get {
                return ResourceManager.GetString("BatchRenameDialog_chkRegEx_Properties_Caption") ?? "Use regular expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include name translations.
        /// </summary>
        internal static string BatchRenameDialog_chkTranslations_Properties_Caption {
            get {
                return ResourceManager.GetString("BatchRenameDialog_chkTranslations_Properties_Caption") ?? "Include name translations";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Whole words only.
        /// </summary>
        internal static string BatchRenameDialog_chkWholeWordsOnly_Properties_Caption {
            get {
                return ResourceManager.GetString("BatchRenameDialog_chkWholeWordsOnly_Properties_Caption") ?? "Whole words only";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string BatchRenameDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("BatchRenameDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find:.
        /// </summary>
        internal static string BatchRenameDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("BatchRenameDialog_layoutControlItem1_Text") ?? "Find:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string BatchRenameDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("BatchRenameDialog_layoutControlItem2_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace:.
        /// </summary>
        internal static string BatchRenameDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("BatchRenameDialog_layoutControlItem5_Text") ?? "Replace:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string BatchRenameDialog_layoutControlItem6_Text {
            get {
                return ResourceManager.GetString("BatchRenameDialog_layoutControlItem6_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string BestPracticeAnalyzerView_bar1_Text {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse all.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barCollapse_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barCollapse_Caption") ?? "Collapse all";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand all.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barExpand_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barExpand_Caption") ?? "Expand all";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply fix.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barFixApply_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barFixApply_Caption") ?? "Apply fix";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate fix script.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barFixScript_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barFixScript_Caption") ?? "Generate fix script";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Go to object&lt;/b&gt;.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barGoTo_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barGoTo_Caption") ?? "<b>Go to object</b>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore object.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barIgnore_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barIgnore_Caption") ?? "Ignore object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage rules....
        /// </summary>
        internal static string BestPracticeAnalyzerView_barManageBpaRules_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barManageBpaRules_Caption") ?? "Manage rules...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barRefresh_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barRefresh_Caption") ?? "Refresh";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show ignored.
        /// </summary>
        internal static string BestPracticeAnalyzerView_barShowIgnored_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_barShowIgnored_Caption") ?? "Show ignored";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        internal static string BestPracticeAnalyzerView_colCategory_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_colCategory_Caption") ?? "Category";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        internal static string BestPracticeAnalyzerView_colObject_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_colObject_Caption") ?? "Object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sev..
        /// </summary>
        internal static string BestPracticeAnalyzerView_colSeverity_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_colSeverity_Caption") ?? "Sev.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Severity.
        /// </summary>
        internal static string BestPracticeAnalyzerView_colSeverity_ToolTip {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_colSeverity_ToolTip") ?? "Severity";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string BestPracticeAnalyzerView_colType_Caption {
            get {
                return ResourceManager.GetString("BestPracticeAnalyzerView_colType_Caption") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string BPAEditorForm_btnCancel_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_btnCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string BPAEditorForm_btnOK_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_btnOK_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL 1200 (SQL Server 2016 / Azure AS).
        /// </summary>
        internal static string BPAEditorForm_cmbCompatibility_Properties_Items_0 {
            get {
                return ResourceManager.GetString("BPAEditorForm_cmbCompatibility_Properties_Items_0") ?? "CL 1200 (SQL Server 2016 / Azure AS)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL 1400 (SQL Server 2017 / Azure AS).
        /// </summary>
        internal static string BPAEditorForm_cmbCompatibility_Properties_Items_1 {
            get {
                return ResourceManager.GetString("BPAEditorForm_cmbCompatibility_Properties_Items_1") ?? "CL 1400 (SQL Server 2017 / Azure AS)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL 1470 (SQL Server 2019 / Azure AS).
        /// </summary>
        internal static string BPAEditorForm_cmbCompatibility_Properties_Items_2 {
            get {
                return ResourceManager.GetString("BPAEditorForm_cmbCompatibility_Properties_Items_2") ?? "CL 1470 (SQL Server 2019 / Azure AS)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL 1500 (SQL Server 2019 / Azure AS).
        /// </summary>
        internal static string BPAEditorForm_cmbCompatibility_Properties_Items_3 {
            get {
                return ResourceManager.GetString("BPAEditorForm_cmbCompatibility_Properties_Items_3") ?? "CL 1500 (SQL Server 2019 / Azure AS)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL 1560 (Power BI).
        /// </summary>
        internal static string BPAEditorForm_cmbCompatibility_Properties_Items_4 {
            get {
                return ResourceManager.GetString("BPAEditorForm_cmbCompatibility_Properties_Items_4") ?? "CL 1560 (Power BI)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string BPAEditorForm_label1_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label1_Text") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string BPAEditorForm_label2_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label2_Text") ?? "Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Severity.
        /// </summary>
        internal static string BPAEditorForm_label3_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label3_Text") ?? "Severity";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applies to.
        /// </summary>
        internal static string BPAEditorForm_label4_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label4_Text") ?? "Applies to";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to satisfying the following criteria:.
        /// </summary>
        internal static string BPAEditorForm_label5_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label5_Text") ?? "satisfying the following criteria:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID.
        /// </summary>
        internal static string BPAEditorForm_label6_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label6_Text") ?? "ID";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        internal static string BPAEditorForm_label7_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label7_Text") ?? "Category";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Compatibility Level.
        /// </summary>
        internal static string BPAEditorForm_label8_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_label8_Text") ?? "Minimum Compatibility Level";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: ....
        /// </summary>
        internal static string BPAEditorForm_lblInfo_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_lblInfo_Text") ?? "Error: ...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rule Expression Editor.
        /// </summary>
        internal static string BPAEditorForm_tabPage2_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_tabPage2_Text") ?? "Rule Expression Editor";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fix Expression.
        /// </summary>
        internal static string BPAEditorForm_tabPageFix_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_tabPageFix_Text") ?? "Fix Expression";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Best Practice Rule.
        /// </summary>
        internal static string BPAEditorForm_this_Text {
            get {
                return ResourceManager.GetString("BPAEditorForm_this_Text") ?? "Edit Best Practice Rule";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add....
        /// </summary>
        internal static string BPAManager_btnAddRuleCollection_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnAddRuleCollection_Text") ?? "Add...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clone rule.
        /// </summary>
        internal static string BPAManager_btnClone_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnClone_Text") ?? "Clone rule";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string BPAManager_btnClose_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnClose_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete rule.
        /// </summary>
        internal static string BPAManager_btnDeleteRule_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnDeleteRule_Text") ?? "Delete rule";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ∨.
        /// </summary>
        internal static string BPAManager_btnDown_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnDown_Text") ?? "∨";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit rule....
        /// </summary>
        internal static string BPAManager_btnEditRule_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnEditRule_Text") ?? "Edit rule...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move to....
        /// </summary>
        internal static string BPAManager_btnMoveTo_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnMoveTo_Text") ?? "Move to...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New rule....
        /// </summary>
        internal static string BPAManager_btnNewRule_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnNewRule_Text") ?? "New rule...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string BPAManager_btnOK_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnOK_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string BPAManager_btnRemoveRuleCollection_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnRemoveRuleCollection_Text") ?? "Remove";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle All.
        /// </summary>
        internal static string BPAManager_btnToggleAllBuiltIn_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnToggleAllBuiltIn_Text") ?? "Toggle All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ∧.
        /// </summary>
        internal static string BPAManager_btnUp_Text {
            get {
                return ResourceManager.GetString("BPAManager_btnUp_Text") ?? "∧";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collection.
        /// </summary>
        internal static string BPAManager_colCollection_Caption {
            get {
                return ResourceManager.GetString("BPAManager_colCollection_Caption") ?? "Collection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rule name.
        /// </summary>
        internal static string BPAManager_colName_Caption {
            get {
                return ResourceManager.GetString("BPAManager_colName_Caption") ?? "Rule name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rule collections:.
        /// </summary>
        internal static string BPAManager_label1_Text {
            get {
                return ResourceManager.GetString("BPAManager_label1_Text") ?? "Rule collections:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rules in collection:.
        /// </summary>
        internal static string BPAManager_label2_Text {
            get {
                return ResourceManager.GetString("BPAManager_label2_Text") ?? "Rules in collection:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOTE: No model is currently loaded in WelriTia. You may still use this UI to manage the rules in the collections above..
        /// </summary>
        internal static string BPAManager_lblNoModelWarning_Text {
            get {
                return ResourceManager.GetString("BPAManager_lblNoModelWarning_Text") ?? "NOTE: No model is currently loaded in WelriTia. You may still use this UI to manage the rules in the collections above.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current model.
        /// </summary>
        internal static string BPAManager_tabPage1_Text {
            get {
                return ResourceManager.GetString("BPAManager_tabPage1_Text") ?? "Current model";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Best Practice Rules.
        /// </summary>
        internal static string BPAManager_this_Text {
            get {
                return ResourceManager.GetString("BPAManager_this_Text") ?? "Manage Best Practice Rules";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_btnCancel_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_btnCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_btnOK_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_btnOK_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How do you want to proceed?.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_lblHeader_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_lblHeader_Text") ?? "How do you want to proceed?";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include local Rule File.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_rdbLocalFile_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_rdbLocalFile_Text") ?? "Include local Rule File";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create new Rule File.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_rdbNewFile_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_rdbNewFile_Text") ?? "Create new Rule File";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Rule File from URL.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_rdbUrl_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_rdbUrl_Text") ?? "Include Rule File from URL";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Best Practice Rule collection.
        /// </summary>
        internal static string BPAManagerAddCollectionDialog_this_Text {
            get {
                return ResourceManager.GetString("BPAManagerAddCollectionDialog_this_Text") ?? "Add Best Practice Rule collection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string CancellableWaitForm_btnCancel_Text {
            get {
                return ResourceManager.GetString("CancellableWaitForm_btnCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploying....
        /// </summary>
        internal static string CancellableWaitForm_progressPanel1_Text {
            get {
                return ResourceManager.GetString("CancellableWaitForm_progressPanel1_Text") ?? "Deploying...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string ClipForm_btnClose_Text {
            get {
                return ResourceManager.GetString("ClipForm_btnClose_Text") ?? "Close";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy to clipboard.
        /// </summary>
        internal static string ClipForm_btnCopy_Text {
            get {
                return ResourceManager.GetString("ClipForm_btnCopy_Text") ?? "Copy to clipboard";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy to Clipboard.
        /// </summary>
        internal static string ClipForm_this_Text {
            get {
                return ResourceManager.GetString("ClipForm_this_Text") ?? "Copy to Clipboard";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ColumnWidthDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ColumnWidthDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column width.
        /// </summary>
        internal static string ColumnWidthDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("ColumnWidthDialog_layoutControlItem1_Text") ?? "Column width";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced options.
        /// </summary>
        internal static string ConnectAsDialog_grpAdvanced_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_grpAdvanced_Text") ?? "Advanced options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication:.
        /// </summary>
        internal static string ConnectAsDialog_layoutAuthentication_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutAuthentication_Text") ?? "Authentication:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ConnectAsDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status bar color:.
        /// </summary>
        internal static string ConnectAsDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutControlItem1_Text") ?? "Status bar color:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mode:.
        /// </summary>
        internal static string ConnectAsDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutControlItem2_Text") ?? "Mode:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local instance:.
        /// </summary>
        internal static string ConnectAsDialog_layoutLocalInstance_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutLocalInstance_Text") ?? "Local instance:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password:.
        /// </summary>
        internal static string ConnectAsDialog_layoutPassword_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutPassword_Text") ?? "Password:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server:.
        /// </summary>
        internal static string ConnectAsDialog_layoutServer_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutServer_Text") ?? "Server:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username:.
        /// </summary>
        internal static string ConnectAsDialog_layoutUsername_Text {
            get {
                return ResourceManager.GetString("ConnectAsDialog_layoutUsername_Text") ?? "Username:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save password.
        /// </summary>
        internal static string CredentialPrompt_chkSavePassword_Properties_Caption {
            get {
                return ResourceManager.GetString("CredentialPrompt_chkSavePassword_Properties_Caption") ?? "Save password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string CredentialPrompt_cmbPrivacyLevel_Properties_Items_0 {
            get {
                return ResourceManager.GetString("CredentialPrompt_cmbPrivacyLevel_Properties_Items_0") ?? "None";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Public.
        /// </summary>
        internal static string CredentialPrompt_cmbPrivacyLevel_Properties_Items_1 {
            get {
                return ResourceManager.GetString("CredentialPrompt_cmbPrivacyLevel_Properties_Items_1") ?? "Public";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organizational.
        /// </summary>
        internal static string CredentialPrompt_cmbPrivacyLevel_Properties_Items_2 {
            get {
                return ResourceManager.GetString("CredentialPrompt_cmbPrivacyLevel_Properties_Items_2") ?? "Organizational";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Private.
        /// </summary>
        internal static string CredentialPrompt_cmbPrivacyLevel_Properties_Items_3 {
            get {
                return ResourceManager.GetString("CredentialPrompt_cmbPrivacyLevel_Properties_Items_3") ?? "Private";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credentials.
        /// </summary>
        internal static string CredentialPrompt_grpMain_Text {
            get {
                return ResourceManager.GetString("CredentialPrompt_grpMain_Text") ?? "Credentials";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string CredentialPrompt_layoutControl1_Text {
            get {
                return ResourceManager.GetString("CredentialPrompt_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username:.
        /// </summary>
        internal static string CredentialPrompt_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("CredentialPrompt_layoutControlItem2_Text") ?? "Username:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password:.
        /// </summary>
        internal static string CredentialPrompt_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("CredentialPrompt_layoutControlItem3_Text") ?? "Password:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privacy Level:.
        /// </summary>
        internal static string CredentialPrompt_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("CredentialPrompt_layoutControlItem4_Text") ?? "Privacy Level:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string CSharpAutoCompletePopup_bar1_Text {
            get {
                return ResourceManager.GetString("CSharpAutoCompletePopup_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to standaloneBarDockControl1.
        /// </summary>
        internal static string CSharpAutoCompletePopup_standaloneBarDockControl1_Text {
            get {
                return ResourceManager.GetString("CSharpAutoCompletePopup_standaloneBarDockControl1_Text") ?? "standaloneBarDockControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        internal static string DatabricksConnectDialog_btnResetAutomaticProxyDiscovery_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_btnResetAutomaticProxyDiscovery_Text") ?? "Reset";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        internal static string DatabricksConnectDialog_btnResetImplementation_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_btnResetImplementation_Text") ?? "Reset";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        internal static string DatabricksConnectDialog_btnResetMetricViewCompatibility_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_btnResetMetricViewCompatibility_Text") ?? "Reset";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string DatabricksConnectDialog_cmbAutomaticProxyDiscovery_Properties_Items_0 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbAutomaticProxyDiscovery_Properties_Items_0") ?? "Enabled";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled (default).
        /// </summary>
        internal static string DatabricksConnectDialog_cmbAutomaticProxyDiscovery_Properties_Items_1 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbAutomaticProxyDiscovery_Properties_Items_1") ?? "Disabled (default)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1.0.
        /// </summary>
        internal static string DatabricksConnectDialog_cmbImplementation_Properties_Items_0 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbImplementation_Properties_Items_0") ?? "1.0";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 2.0 (default).
        /// </summary>
        internal static string DatabricksConnectDialog_cmbImplementation_Properties_Items_1 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbImplementation_Properties_Items_1") ?? "2.0 (default)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled (default).
        /// </summary>
        internal static string DatabricksConnectDialog_cmbMetricViewCompatibility_Properties_Items_0 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbMetricViewCompatibility_Properties_Items_0") ?? "Disabled (default)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string DatabricksConnectDialog_cmbMetricViewCompatibility_Properties_Items_1 {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_cmbMetricViewCompatibility_Properties_Items_1") ?? "Enabled";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlGroup2_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlGroup2_Text") ?? "Authentication";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlGroup3_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlGroup3_Text") ?? "Advanced";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server Hostname.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem1_Text") ?? "Server Hostname";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default catalog (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem2_Text") ?? "Default catalog (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem3_Text") ?? "Database (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Query tags (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem4_Text") ?? "Query tags (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Implementation (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem5_Text") ?? "Implementation (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Proxy Discovery (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem6_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem6_Text") ?? "Automatic Proxy Discovery (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem7_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem7_Text") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metric View BI Compatibility Mode (optional).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutControlItem8_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutControlItem8_Text") ?? "Metric View BI Compatibility Mode (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTTP Path.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutOptions_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutOptions_Text") ?? "HTTP Path";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutPassword_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutPassword_Text") ?? "Password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Click to sign-in).
        /// </summary>
        internal static string DatabricksConnectDialog_layoutSignInTxt_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutSignInTxt_Text") ?? "(Click to sign-in)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        internal static string DatabricksConnectDialog_layoutUsername_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_layoutUsername_Text") ?? "Username";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in....
        /// </summary>
        internal static string DatabricksConnectDialog_simpleButton1_Text {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_simpleButton1_Text") ?? "Sign in...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: example.azuredatabricks.net.
        /// </summary>
        internal static string DatabricksConnectDialog_txtHost_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_txtHost_Properties_NullValuePrompt") ?? "Example: example.azuredatabricks.net";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: sql/1.0/warehouses/6a08e3a2002e8d31.
        /// </summary>
        internal static string DatabricksConnectDialog_txtHttpPath_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("DatabricksConnectDialog_txtHttpPath_Properties_NullValuePrompt") ?? "Example: sql/1.0/warehouses/6a08e3a2002e8d31";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string DaxAutoCompletePopup_bar1_Text {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calendars.
        /// </summary>
        internal static string DaxAutoCompletePopup_barCalendars_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barCalendars_Caption") ?? "Calendars";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string DaxAutoCompletePopup_barColumns_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barColumns_Caption") ?? "Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Functions.
        /// </summary>
        internal static string DaxAutoCompletePopup_barFunctions_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barFunctions_Caption") ?? "Functions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keywords.
        /// </summary>
        internal static string DaxAutoCompletePopup_barKeywords_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barKeywords_Caption") ?? "Keywords";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to KPIs.
        /// </summary>
        internal static string DaxAutoCompletePopup_barKPIs_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barKPIs_Caption") ?? "KPIs";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measures.
        /// </summary>
        internal static string DaxAutoCompletePopup_barMeasures_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barMeasures_Caption") ?? "Measures";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string DaxAutoCompletePopup_barTables_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barTables_Caption") ?? "Tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variables.
        /// </summary>
        internal static string DaxAutoCompletePopup_barVariables_Caption {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_barVariables_Caption") ?? "Variables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to standaloneBarDockControl1.
        /// </summary>
        internal static string DaxAutoCompletePopup_standaloneBarDockControl1_Text {
            get {
                return ResourceManager.GetString("DaxAutoCompletePopup_standaloneBarDockControl1_Text") ?? "standaloneBarDockControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigate To.
        /// </summary>
        internal static string DaxBaseScriptView_barObjectNavigation_Caption {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_barObjectNavigation_Caption") ?? "Navigate To";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property.
        /// </summary>
        internal static string DaxBaseScriptView_barPropertyNavigation_Caption {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_barPropertyNavigation_Caption") ?? "Property";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Script Tools.
        /// </summary>
        internal static string DaxBaseScriptView_barScriptTools_Text {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_barScriptTools_Text") ?? "DAX Script Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the dropdown to view and navigate to different objects in the DAX script..
        /// </summary>
        internal static string DaxBaseScriptView_toolTipItem1_Text {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_toolTipItem1_Text") ?? "Use the dropdown to view and navigate to different objects in the DAX script.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the dropdown to navigate to different properties within the current object..
        /// </summary>
        internal static string DaxBaseScriptView_toolTipItem2_Text {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_toolTipItem2_Text") ?? "Use the dropdown to navigate to different properties within the current object.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object navigation.
        /// </summary>
        internal static string DaxBaseScriptView_toolTipTitleItem1_Text {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_toolTipTitleItem1_Text") ?? "Object navigation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property navigation.
        /// </summary>
        internal static string DaxBaseScriptView_toolTipTitleItem2_Text {
            get {
                return ResourceManager.GetString("DaxBaseScriptView_toolTipTitleItem2_Text") ?? "Property navigation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show inactive.
        /// </summary>
        internal static string DaxDependencyView_chkShowInactive_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxDependencyView_chkShowInactive_Properties_Caption") ?? "Show inactive";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track TOM Explorer.
        /// </summary>
        internal static string DaxDependencyView_chkTrackTomExplorer_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxDependencyView_chkTrackTomExplorer_Properties_Caption") ?? "Track TOM Explorer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to treeListColumn1.
        /// </summary>
        internal static string DaxDependencyView_colName_Caption {
            get {
                return ResourceManager.GetString("DaxDependencyView_colName_Caption") ?? "treeListColumn1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string DaxDependencyView_layoutControl1_Text {
            get {
                return ResourceManager.GetString("DaxDependencyView_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track TOM Explorer selection.
        /// </summary>
        internal static string DaxDependencyView_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("DaxDependencyView_layoutControlItem2_Text") ?? "Track TOM Explorer selection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Objects that depend on this.
        /// </summary>
        internal static string DaxDependencyView_rdgMode_Properties_Items_0_description {
            get {
                return ResourceManager.GetString("DaxDependencyView_rdgMode_Properties_Items_0_description") ?? "Objects that depend on this";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Objects on which this depends.
        /// </summary>
        internal static string DaxDependencyView_rdgMode_Properties_Items_1_description {
            get {
                return ResourceManager.GetString("DaxDependencyView_rdgMode_Properties_Items_1_description") ?? "Objects on which this depends";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationships starting from this table.
        /// </summary>
        internal static string DaxDependencyView_rdgMode_Properties_Items_2_description {
            get {
                return ResourceManager.GetString("DaxDependencyView_rdgMode_Properties_Items_2_description") ?? "Relationships starting from this table";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When this is checked, the Dependency View always displays the dependency tree of whichever object is currently selected in the TOM Explorer.
        /// </summary>
        internal static string DaxDependencyView_toolTipItem1_Text {
            get {
                return ResourceManager.GetString("DaxDependencyView_toolTipItem1_Text") ?? "When this is checked, the Dependency View always displays the dependency tree of whichever object is currently selected in the TOM Explorer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track TOM Explorer selection.
        /// </summary>
        internal static string DaxDependencyView_toolTipTitleItem1_Text {
            get {
                return ResourceManager.GetString("DaxDependencyView_toolTipTitleItem1_Text") ?? "Track TOM Explorer selection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom 2.
        /// </summary>
        internal static string DaxOptimizerCodeView_bar1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_bar1_Text") ?? "Custom 2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Optimizer results for: [Measure].
        /// </summary>
        internal static string DaxOptimizerCodeView_barHeaderText_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_barHeaderText_Caption") ?? "DAX Optimizer results for: [Measure]";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        internal static string DaxOptimizerCodeView_btnBack_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_btnBack_Caption") ?? "Back";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find in TOM Explorer....
        /// </summary>
        internal static string DaxOptimizerCodeView_btnFindInTomExplorer_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_btnFindInTomExplorer_Caption") ?? "Find in TOM Explorer...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward.
        /// </summary>
        internal static string DaxOptimizerCodeView_btnForward_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_btnForward_Caption") ?? "Forward";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track TOM Explorer.
        /// </summary>
        internal static string DaxOptimizerCodeView_chkTrackTomExplorer_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_chkTrackTomExplorer_Caption") ?? "Track TOM Explorer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Select an item in the list below).
        /// </summary>
        internal static string DaxOptimizerCodeView_lblIssueDescription_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_lblIssueDescription_Text") ?? "(Select an item in the list below)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string DaxOptimizerCodeView_splitContainerControl1_Panel1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_splitContainerControl1_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string DaxOptimizerCodeView_splitContainerControl1_Panel2_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_splitContainerControl1_Panel2_Text") ?? "Panel2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string DaxOptimizerCodeView_splitContainerControl2_Panel1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_splitContainerControl2_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string DaxOptimizerCodeView_splitContainerControl2_Panel2_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerCodeView_splitContainerControl2_Panel2_Text") ?? "Panel2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As new model.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_chkNewModel_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_chkNewModel_Properties_Caption") ?? "As new model";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As new version of model:.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_chkNewVersion_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_chkNewVersion_Properties_Caption") ?? "As new version of model:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use obfuscation.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_chkObfuscate_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_chkObfuscate_Properties_Caption") ?? "Use obfuscation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contract:.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_layoutContract_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_layoutContract_Text") ?? "Contract:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload to DAX Optimizer.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_layoutControlGroup1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_layoutControlGroup1_Text") ?? "Upload to DAX Optimizer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model name:.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_layoutControlItem2_Text") ?? "Model name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status:.
        /// </summary>
        internal static string DaxOptimizerUploadModelDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerUploadModelDialog_layoutControlItem4_Text") ?? "Status:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string DaxOptimizerView_bar_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_bar_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account.
        /// </summary>
        internal static string DaxOptimizerView_barAccountSelector_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barAccountSelector_Caption") ?? "Account";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to barButtonItem1.
        /// </summary>
        internal static string DaxOptimizerView_barButtonItem1_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barButtonItem1_Caption") ?? "barButtonItem1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model:.
        /// </summary>
        internal static string DaxOptimizerView_barModelSelector_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barModelSelector_Caption") ?? "Model:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        internal static string DaxOptimizerView_barOptions_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barOptions_Caption") ?? "Options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Region.
        /// </summary>
        internal static string DaxOptimizerView_barRegionSelector_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barRegionSelector_Caption") ?? "Region";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom 3.
        /// </summary>
        internal static string DaxOptimizerView_barStatus_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barStatus_Text") ?? "Custom 3";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version:.
        /// </summary>
        internal static string DaxOptimizerView_barVersionSelector_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barVersionSelector_Caption") ?? "Version:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workspace:.
        /// </summary>
        internal static string DaxOptimizerView_barWorkspaceSelector_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_barWorkspaceSelector_Caption") ?? "Workspace:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage account....
        /// </summary>
        internal static string DaxOptimizerView_btnManageAccount_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_btnManageAccount_Caption") ?? "Manage account...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect....
        /// </summary>
        internal static string DaxOptimizerView_btnReconnect_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_btnReconnect_Caption") ?? "Connect...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh.
        /// </summary>
        internal static string DaxOptimizerView_btnRefresh_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_btnRefresh_Caption") ?? "Refresh";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload....
        /// </summary>
        internal static string DaxOptimizerView_btnUpload_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_btnUpload_Caption") ?? "Upload...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect automatically.
        /// </summary>
        internal static string DaxOptimizerView_chkConnectAutomatically_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_chkConnectAutomatically_Caption") ?? "Connect automatically";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;size=+3&gt;WelriTia 3 Enterprise Edition users are eligible for a &lt;b&gt;free&lt;/b&gt; DAX Optimizer license&lt;/size&gt;&lt;br&gt;Click &lt;href=&quot;redeem&quot;&gt;here&lt;/href&gt; to get your redemption code..
        /// </summary>
        internal static string DaxOptimizerView_lblFreeRedemption_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_lblFreeRedemption_Text") ?? "<size=+3>WelriTia 3 Enterprise Edition users are eligible for a <b>free</b> DAX Optimizer license</size><br>Click <href=\"redeem\">here</href> to get your redemption code.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;size=+5&gt;Unlock the true potential of your Power BI models!&lt;/size&gt;&lt;br&gt;&lt;br&gt;Use DAX Optimizer to find issues and recommendations to boost performance of your Tabular/Power BI models.&lt;br&gt;&lt;br&gt;If you already have a Tabular Tools account, click &lt;href=connect&gt;Options &amp;gt; Connect...&lt;/href&gt; to get started.&lt;br&gt;&lt;br&gt;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;• &lt;href=https://link.vendor.example/DAXO-Intro&gt;What is DAX Optimizer?&lt;/href&gt;&lt;br&gt;&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;• &lt;href=https://link.vendor.example/DAXO-login&gt;Create account&lt;/href&gt;&lt;br&gt;.
        /// </summary>
        internal static string DaxOptimizerView_lblWelcome_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_lblWelcome_Text") ?? "<size=+5>Unlock the true potential of your Power BI models!</size><br><br>Use DAX Optimizer to find issues and recommendations to boost performance of your Tabular/Power BI models.<br><br>If you already have a Tabular Tools account, click <href=connect>Options &gt; Connect...</href> to get started.<br><br>&nbsp;&nbsp;&nbsp;&nbsp;• <href=https://link.vendor.example/DAXO-Intro>What is DAX Optimizer?</href><br>&nbsp;&nbsp;&nbsp;&nbsp;• <href=https://link.vendor.example/DAXO-login>Create account</href><br>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to navigationFrame1.
        /// </summary>
        internal static string DaxOptimizerView_navigationFrame1_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_navigationFrame1_Text") ?? "navigationFrame1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pageModel.
        /// </summary>
        internal static string DaxOptimizerView_pageModel_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_pageModel_Caption") ?? "pageModel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to pageWelcome.
        /// </summary>
        internal static string DaxOptimizerView_pageWelcome_Caption {
            get {
                return ResourceManager.GetString("DaxOptimizerView_pageWelcome_Caption") ?? "pageWelcome";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calc Items.
        /// </summary>
        internal static string DaxOptimizerView_tabCalcItems_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_tabCalcItems_Text") ?? "Calc Items";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Issues.
        /// </summary>
        internal static string DaxOptimizerView_tabIssues_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_tabIssues_Text") ?? "Issues";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measures.
        /// </summary>
        internal static string DaxOptimizerView_tabMeasures_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_tabMeasures_Text") ?? "Measures";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overview.
        /// </summary>
        internal static string DaxOptimizerView_tabOverview_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_tabOverview_Text") ?? "Overview";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RLS.
        /// </summary>
        internal static string DaxOptimizerView_tabRls_Text {
            get {
                return ResourceManager.GetString("DaxOptimizerView_tabRls_Text") ?? "RLS";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse.
        /// </summary>
        internal static string DaxPackageManagerView_checkButton_Browse_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_checkButton_Browse_Text") ?? "Browse";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installed.
        /// </summary>
        internal static string DaxPackageManagerView_checkButton_Installed_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_checkButton_Installed_Text") ?? "Installed";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updates.
        /// </summary>
        internal static string DaxPackageManagerView_checkButton_Updates_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_checkButton_Updates_Text") ?? "Updates";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to daxlib.org.
        /// </summary>
        internal static string DaxPackageManagerView_checkedComboBoxEdit_Providers_Properties_Items_0_description {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_checkedComboBoxEdit_Providers_Properties_Items_0_description") ?? "daxlib.org";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show preview versions.
        /// </summary>
        internal static string DaxPackageManagerView_checkEdit_ShowPreview_Properties_Caption {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_checkEdit_ShowPreview_Properties_Caption") ?? "Show preview versions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copied.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Copied_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Copied_Text") ?? "Copied";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading....
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_DetailLoading_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_DetailLoading_Text") ?? "Loading...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Downloads.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Downloads_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Downloads_Text") ?? "Downloads";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 🡫 .
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_DownloadsIcon_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_DownloadsIcon_Text") ?? "🡫 ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Error_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Error_Text") ?? "Error";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading....
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_GridLoading_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_GridLoading_Text") ?? "Loading...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installed: .
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Installed_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Installed_Text") ?? "Installed: ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 👤 .
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_OwnersIcon_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_OwnersIcon_Text") ?? "👤 ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Package ID.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_PackageId_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_PackageId_Text") ?? "Package ID";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provider.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Provider_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Provider_Text") ?? "Provider";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 📡 .
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_ProviderIcon_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_ProviderIcon_Text") ?? "📡 ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version: .
        /// </summary>
        internal static string DaxPackageManagerView_labelControl_Version_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl_Version_Text") ?? "Version: ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provider:.
        /// </summary>
        internal static string DaxPackageManagerView_labelControl1_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_labelControl1_Text") ?? "Provider:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install.
        /// </summary>
        internal static string DaxPackageManagerView_roundButton_Install_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_roundButton_Install_Text") ?? "Install";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string DaxPackageManagerView_roundButton_Remove_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_roundButton_Remove_Text") ?? "Remove";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 🡹 Update All.
        /// </summary>
        internal static string DaxPackageManagerView_roundButton_UpdateAll_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_roundButton_UpdateAll_Text") ?? "🡹 Update All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string DaxPackageManagerView_splitContainerControl_Panel1_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_splitContainerControl_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string DaxPackageManagerView_splitContainerControl_Panel2_Text {
            get {
                return ResourceManager.GetString("DaxPackageManagerView_splitContainerControl_Panel2_Text") ?? "Panel2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        internal static string DebugCallTreeView_colLine_Caption {
            get {
                return ResourceManager.GetString("DebugCallTreeView_colLine_Caption") ?? "Line";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call.
        /// </summary>
        internal static string DebugCallTreeView_colName_Caption {
            get {
                return ResourceManager.GetString("DebugCallTreeView_colName_Caption") ?? "Call";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string DebugEvaluationContextView_colFilterDescription_Caption {
            get {
                return ResourceManager.GetString("DebugEvaluationContextView_colFilterDescription_Caption") ?? "Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string DebugEvaluationContextView_colName_Caption {
            get {
                return ResourceManager.GetString("DebugEvaluationContextView_colName_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row.
        /// </summary>
        internal static string DebugEvaluationContextView_colRowIndex_Caption {
            get {
                return ResourceManager.GetString("DebugEvaluationContextView_colRowIndex_Caption") ?? "Row";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string DebugEvaluationContextView_colTableFilterEnabled_Caption {
            get {
                return ResourceManager.GetString("DebugEvaluationContextView_colTableFilterEnabled_Caption") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string DebugLocalsView_colName_Caption {
            get {
                return ResourceManager.GetString("DebugLocalsView_colName_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DebugLocalsView_colType_Caption {
            get {
                return ResourceManager.GetString("DebugLocalsView_colType_Caption") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string DebugLocalsView_colValue_Caption {
            get {
                return ResourceManager.GetString("DebugLocalsView_colValue_Caption") ?? "Value";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string DebugWatchView_colDax_Caption {
            get {
                return ResourceManager.GetString("DebugWatchView_colDax_Caption") ?? "Expression";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string DebugWatchView_colType_Caption {
            get {
                return ResourceManager.GetString("DebugWatchView_colType_Caption") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string DebugWatchView_colValue_Caption {
            get {
                return ResourceManager.GetString("DebugWatchView_colValue_Caption") ?? "Value";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to progressPanel1.
        /// </summary>
        internal static string DefaultWaitForm_progressPanel1_Text {
            get {
                return ResourceManager.GetString("DefaultWaitForm_progressPanel1_Text") ?? "progressPanel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export build....
        /// </summary>
        internal static string DeploymentWizard_btnExportBuild_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_btnExportBuild_Text") ?? "Export build...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TMSL script.
        /// </summary>
        internal static string DeploymentWizard_btnTMSL_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_btnTMSL_Text") ?? "TMSL script";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Data Sources.
        /// </summary>
        internal static string DeploymentWizard_chkDeployDataSources_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployDataSources_Properties_Caption") ?? "Deploy Data Sources";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Linguistic Metadata (Q&amp;&amp;A Synonyms, AI Instructions and AI Data Schema).
        /// </summary>
        internal static string DeploymentWizard_chkDeployLinguisticMetadata_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployLinguisticMetadata_Properties_Caption") ?? "Deploy Linguistic Metadata (Q&&A Synonyms, AI Instructions and AI Data Schema)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Model Structure.
        /// </summary>
        internal static string DeploymentWizard_chkDeployModel_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployModel_Properties_Caption") ?? "Deploy Model Structure";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Table Partitions.
        /// </summary>
        internal static string DeploymentWizard_chkDeployPartitions_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployPartitions_Properties_Caption") ?? "Deploy Table Partitions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy partitions governed by Incremental Refresh Policies.
        /// </summary>
        internal static string DeploymentWizard_chkDeployRefreshPolicyPartitions_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployRefreshPolicyPartitions_Properties_Caption") ?? "Deploy partitions governed by Incremental Refresh Policies";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Model Role Members.
        /// </summary>
        internal static string DeploymentWizard_chkDeployRoleMembers_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployRoleMembers_Properties_Caption") ?? "Deploy Model Role Members";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Model Roles.
        /// </summary>
        internal static string DeploymentWizard_chkDeployRoles_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeployRoles_Properties_Caption") ?? "Deploy Model Roles";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy Shared Expressions.
        /// </summary>
        internal static string DeploymentWizard_chkDeploySharedExpressions_Properties_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_chkDeploySharedExpressions_Properties_Caption") ?? "Deploy Shared Expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string DeploymentWizard_layoutControl1_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tabular Model Deployment.
        /// </summary>
        internal static string DeploymentWizard_pg00Welcome_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_pg00Welcome_Text") ?? "Tabular Model Deployment";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination Server.
        /// </summary>
        internal static string DeploymentWizard_pg01Connect_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_pg01Connect_Text") ?? "Destination Server";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Database.
        /// </summary>
        internal static string DeploymentWizard_pg02Database_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_pg02Database_Text") ?? "Select Database";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deployment Options.
        /// </summary>
        internal static string DeploymentWizard_pg03Options_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_pg03Options_Text") ?? "Deployment Options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deployment Summary.
        /// </summary>
        internal static string DeploymentWizard_pg04Summary_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_pg04Summary_Text") ?? "Deployment Summary";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WelriTia Deployment Wizard.
        /// </summary>
        internal static string DeploymentWizard_this_Text {
            get {
                return ResourceManager.GetString("DeploymentWizard_this_Text") ?? "WelriTia Deployment Wizard";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to treeListColumn1.
        /// </summary>
        internal static string DeploymentWizard_treeListColumn1_Caption {
            get {
                return ResourceManager.GetString("DeploymentWizard_treeListColumn1_Caption") ?? "treeListColumn1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to diagramControl1.
        /// </summary>
        internal static string DiagramView_diagramControl1_Text {
            get {
                return ResourceManager.GetString("DiagramView_diagramControl1_Text") ?? "diagramControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use bi-directional filtering.
        /// </summary>
        internal static string EditRelationshipDialog_chkBiDi_Properties_Caption {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_chkBiDi_Properties_Caption") ?? "Use bi-directional filtering";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string EditRelationshipDialog_chkEnabled_Properties_Caption {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_chkEnabled_Properties_Caption") ?? "Enabled";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Propagate row-level security in both directions.
        /// </summary>
        internal static string EditRelationshipDialog_chkSecurityBiDi_Properties_Caption {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_chkSecurityBiDi_Properties_Caption") ?? "Propagate row-level security in both directions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Table.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem1_Text") ?? "From Table";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Table.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem2_Text") ?? "To Table";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Column.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem3_Text") ?? "From Column";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Column.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem4_Text") ?? "To Column";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Cardinality.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem5_Text") ?? "From Cardinality";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Cardinality.
        /// </summary>
        internal static string EditRelationshipDialog_layoutControlItem6_Text {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_layoutControlItem6_Text") ?? "To Cardinality";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One.
        /// </summary>
        internal static string EditRelationshipDialog_rgFromCardinality_Properties_Items_0_description {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_rgFromCardinality_Properties_Items_0_description") ?? "One";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Many.
        /// </summary>
        internal static string EditRelationshipDialog_rgFromCardinality_Properties_Items_1_description {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_rgFromCardinality_Properties_Items_1_description") ?? "Many";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One.
        /// </summary>
        internal static string EditRelationshipDialog_rgToCardinality_Properties_Items_0_description {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_rgToCardinality_Properties_Items_0_description") ?? "One";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Many.
        /// </summary>
        internal static string EditRelationshipDialog_rgToCardinality_Properties_Items_1_description {
            get {
                return ResourceManager.GetString("EditRelationshipDialog_rgToCardinality_Properties_Items_1_description") ?? "Many";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send error report.
        /// </summary>
        internal static string ErrorReportDialog_chkReportError_Properties_Caption {
            get {
                return ResourceManager.GetString("ErrorReportDialog_chkReportError_Properties_Caption") ?? "Send error report";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error occurred. You may choose to ignore this error and continue your work, but WelriTia may become unstable. If you hit &quot;Abort&quot;, WelriTia will shut down immediately.
        ///
        ///To help us track down this error and improve the product in future updates, please send us an error report..
        /// </summary>
        internal static string ErrorReportDialog_label1_Text {
            get {
                return ResourceManager.GetString("ErrorReportDialog_label1_Text") ?? "An unexpected error occurred. You may choose to ignore this error and continue your work, but WelriTia may become unstable. If you hit \"Abort\", WelriTia will shut down immediately.\n\nTo help us track down this error and improve the product in future updates, please send us an error report.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please describe what you were doing when this error message appeared.
        /// </summary>
        internal static string ErrorReportDialog_memoEdit1_Properties_NullText {
            get {
                return ResourceManager.GetString("ErrorReportDialog_memoEdit1_Properties_NullText") ?? "Please describe what you were doing when this error message appeared";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View error report....
        /// </summary>
        internal static string ErrorReportDialog_simpleButton1_Text {
            get {
                return ResourceManager.GetString("ErrorReportDialog_simpleButton1_Text") ?? "View error report...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh the list of catalog items from the Power BI / Fabric service.
        /// </summary>
        internal static string FabricConnectDialog_btnRefresh_ToolTip {
            get {
                return ResourceManager.GetString("FabricConnectDialog_btnRefresh_ToolTip") ?? "Refresh the list of catalog items from the Power BI / Fabric service";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in....
        /// </summary>
        internal static string FabricConnectDialog_btnSignIn_Text {
            get {
                return ResourceManager.GetString("FabricConnectDialog_btnSignIn_Text") ?? "Sign in...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string FabricConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("FabricConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Click to sign in to the Power BI Service).
        /// </summary>
        internal static string FabricConnectDialog_lblStatus_Text {
            get {
                return ResourceManager.GetString("FabricConnectDialog_lblStatus_Text") ?? "(Click to sign in to the Power BI Service)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OneLake Catalog items:.
        /// </summary>
        internal static string FabricConnectDialog_simpleLabelItem2_Text {
            get {
                return ResourceManager.GetString("FabricConnectDialog_simpleLabelItem2_Text") ?? "OneLake Catalog items:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find &amp;All.
        /// </summary>
        internal static string FindReplaceDialog_btnFindAll_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnFindAll_Text") ?? "Find &All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find &amp;All.
        /// </summary>
        internal static string FindReplaceDialog_btnFindAllEntireModel_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnFindAllEntireModel_Text") ?? "Find &All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to C&amp;lear.
        /// </summary>
        internal static string FindReplaceDialog_btnFindClear_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnFindClear_Text") ?? "C&lear";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find &amp;Next.
        /// </summary>
        internal static string FindReplaceDialog_btnFindNext_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnFindNext_Text") ?? "Find &Next";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find &amp;Previous.
        /// </summary>
        internal static string FindReplaceDialog_btnFindPrevious_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnFindPrevious_Text") ?? "Find &Previous";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace &amp;All.
        /// </summary>
        internal static string FindReplaceDialog_btnReplaceAll_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnReplaceAll_Text") ?? "Replace &All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Next.
        /// </summary>
        internal static string FindReplaceDialog_btnReplaceFindNext_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnReplaceFindNext_Text") ?? "Find Next";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find Previous.
        /// </summary>
        internal static string FindReplaceDialog_btnReplaceFindPrevious_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnReplaceFindPrevious_Text") ?? "Find Previous";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace &amp;Next.
        /// </summary>
        internal static string FindReplaceDialog_btnReplaceNext_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnReplaceNext_Text") ?? "Replace &Next";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace &amp;Previous.
        /// </summary>
        internal static string FindReplaceDialog_btnReplacePrevious_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_btnReplacePrevious_Text") ?? "Replace &Previous";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow backslash expressions.
        /// </summary>
        internal static string FindReplaceDialog_chkFindAllowBackslash_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindAllowBackslash_Properties_Caption") ?? "Allow backslash expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow regular expressions.
        /// </summary>
        internal static string FindReplaceDialog_chkFindAllowRegex_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindAllowRegex_Properties_Caption") ?? "Allow regular expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dynamic LINQ.
        /// </summary>
        internal static string FindReplaceDialog_chkFindDynamicLINQ_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindDynamicLINQ_Properties_Caption") ?? "Dynamic LINQ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Highlight Matches.
        /// </summary>
        internal static string FindReplaceDialog_chkFindHighlightMatches_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindHighlightMatches_Properties_Caption") ?? "&Highlight Matches";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Mark Line.
        /// </summary>
        internal static string FindReplaceDialog_chkFindMarkLine_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindMarkLine_Properties_Caption") ?? "&Mark Line";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match &amp;Case.
        /// </summary>
        internal static string FindReplaceDialog_chkFindMatchCase_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindMatchCase_Properties_Caption") ?? "Match &Case";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Whole &amp;Word.
        /// </summary>
        internal static string FindReplaceDialog_chkFindWholeWord_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkFindWholeWord_Properties_Caption") ?? "Whole &Word";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow backslash expressions.
        /// </summary>
        internal static string FindReplaceDialog_chkReplaceAllowBackslash_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkReplaceAllowBackslash_Properties_Caption") ?? "Allow backslash expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow regular expressions.
        /// </summary>
        internal static string FindReplaceDialog_chkReplaceAllowRegex_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkReplaceAllowRegex_Properties_Caption") ?? "Allow regular expressions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match &amp;Case.
        /// </summary>
        internal static string FindReplaceDialog_chkReplaceMatchCase_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkReplaceMatchCase_Properties_Caption") ?? "Match &Case";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Whole &amp;Word.
        /// </summary>
        internal static string FindReplaceDialog_chkReplaceWholeWord_Properties_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_chkReplaceWholeWord_Properties_Caption") ?? "Whole &Word";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find All.
        /// </summary>
        internal static string FindReplaceDialog_grpFindAll_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_grpFindAll_Text") ?? "Find All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        internal static string FindReplaceDialog_grpRegularOptions_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_grpRegularOptions_Text") ?? "Options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string FindReplaceDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl2.
        /// </summary>
        internal static string FindReplaceDialog_layoutControl2_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControl2_Text") ?? "layoutControl2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlGroup4_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlGroup4_Text") ?? "Options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Find what.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlItem1_Text") ?? "&Find what";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Look in.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlItem14_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlItem14_Text") ?? "Look in";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace with.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlItem19_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlItem19_Text") ?? "Replace with";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Look in.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlItem24_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlItem24_Text") ?? "Look in";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Find what.
        /// </summary>
        internal static string FindReplaceDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutControlItem4_Text") ?? "&Find what";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties.
        /// </summary>
        internal static string FindReplaceDialog_layoutFindProperties_Text {
            get {
                return ResourceManager.GetString("FindReplaceDialog_layoutFindProperties_Text") ?? "Properties";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find.
        /// </summary>
        internal static string FindReplaceDialog_pgFind_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_pgFind_Caption") ?? "Find";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace.
        /// </summary>
        internal static string FindReplaceDialog_pgReplace_Caption {
            get {
                return ResourceManager.GetString("FindReplaceDialog_pgReplace_Caption") ?? "Replace";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string GitChangesView_bar1_Text {
            get {
                return ResourceManager.GetString("GitChangesView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to barEditItem1.
        /// </summary>
        internal static string GitChangesView_barBranchSelect_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_barBranchSelect_Caption") ?? "barEditItem1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abort Merge.
        /// </summary>
        internal static string GitChangesView_btnAbortMerge_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_btnAbortMerge_Caption") ?? "Abort Merge";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Commit Staged.
        /// </summary>
        internal static string GitChangesView_btnCommit_Text {
            get {
                return ResourceManager.GetString("GitChangesView_btnCommit_Text") ?? "Commit Staged";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetch.
        /// </summary>
        internal static string GitChangesView_btnFetch_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_btnFetch_Caption") ?? "Fetch";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pull.
        /// </summary>
        internal static string GitChangesView_btnPull_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_btnPull_Caption") ?? "Pull";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Push.
        /// </summary>
        internal static string GitChangesView_btnPush_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_btnPush_Caption") ?? "Push";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync (Pull then push).
        /// </summary>
        internal static string GitChangesView_btnSync_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_btnSync_Caption") ?? "Sync (Pull then push)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string GitChangesView_colName1_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_colName1_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string GitChangesView_colName2_Caption {
            get {
                return ResourceManager.GetString("GitChangesView_colName2_Caption") ?? "Name";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string GitChangesView_layoutControl1_Text {
            get {
                return ResourceManager.GetString("GitChangesView_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a commit message &lt;Required&gt;.
        /// </summary>
        internal static string GitChangesView_memoCommitMessage_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("GitChangesView_memoCommitMessage_Properties_NullValuePrompt") ?? "Enter a commit message <Required>";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ....
        /// </summary>
        internal static string ImpersonationDialog_btnAdLookup_Text {
            get {
                return ResourceManager.GetString("ImpersonationDialog_btnAdLookup_Text") ?? "...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No impersonation.
        /// </summary>
        internal static string ImpersonationDialog_chkNoImpersonation_Properties_Caption {
            get {
                return ResourceManager.GetString("ImpersonationDialog_chkNoImpersonation_Properties_Caption") ?? "No impersonation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Impersonate role(s).
        /// </summary>
        internal static string ImpersonationDialog_chkRole_Properties_Caption {
            get {
                return ResourceManager.GetString("ImpersonationDialog_chkRole_Properties_Caption") ?? "Impersonate role(s)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Impersonate user.
        /// </summary>
        internal static string ImpersonationDialog_chkUser_Properties_Caption {
            get {
                return ResourceManager.GetString("ImpersonationDialog_chkUser_Properties_Caption") ?? "Impersonate user";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ImpersonationDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ImpersonationDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CustomData:.
        /// </summary>
        internal static string ImpersonationDialog_lblCustomData_Text {
            get {
                return ResourceManager.GetString("ImpersonationDialog_lblCustomData_Text") ?? "CustomData:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import tables from an existing source.
        /// </summary>
        internal static string ImportTableWizard_chkExistingSource_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkExistingSource_Properties_Caption") ?? "Import tables from an existing source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose from a list of available tables and views.
        /// </summary>
        internal static string ImportTableWizard_chkListOfTablesAndViews_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkListOfTablesAndViews_Properties_Caption") ?? "Choose from a list of available tables and views";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manually import a table schema from another application.
        /// </summary>
        internal static string ImportTableWizard_chkManualImport_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkManualImport_Properties_Caption") ?? "Manually import a table schema from another application";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide a SQL statement to execute natively against the data source:.
        /// </summary>
        internal static string ImportTableWizard_chkNativeQuery_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkNativeQuery_Properties_Caption") ?? "Provide a SQL statement to execute natively against the data source:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import tables from a new source.
        /// </summary>
        internal static string ImportTableWizard_chkNewSource_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkNewSource_Properties_Caption") ?? "Import tables from a new source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select all columns.
        /// </summary>
        internal static string ImportTableWizard_chkSelectAll_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkSelectAll_Properties_Caption") ?? "Select all columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use DirectQuery.
        /// </summary>
        internal static string ImportTableWizard_chkUseDirectQuery_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkUseDirectQuery_Properties_Caption") ?? "Use DirectQuery";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use implicit data source (credentials managed by the Fabric/Power BI Service).
        /// </summary>
        internal static string ImportTableWizard_chkUseImplicit_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkUseImplicit_Properties_Caption") ?? "Use implicit data source (credentials managed by the Fabric/Power BI Service)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use provider (aka. Legacy) data source.
        /// </summary>
        internal static string ImportTableWizard_chkUseProvider_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkUseProvider_Properties_Caption") ?? "Use provider (aka. Legacy) data source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use structured (aka. Power Query) data source.
        /// </summary>
        internal static string ImportTableWizard_chkUseStructured_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_chkUseStructured_Properties_Caption") ?? "Use structured (aka. Power Query) data source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This wizard helps you configure and connect to model data sources, as well as create new tables in your model based on the source data schema..
        /// </summary>
        internal static string ImportTableWizard_labelControl1_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_labelControl1_Text") ?? "This wizard helps you configure and connect to model data sources, as well as create new tables in your model based on the source data schema.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ImportTableWizard_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl2.
        /// </summary>
        internal static string ImportTableWizard_layoutControl2_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl2_Text") ?? "layoutControl2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl3.
        /// </summary>
        internal static string ImportTableWizard_layoutControl3_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl3_Text") ?? "layoutControl3";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl4.
        /// </summary>
        internal static string ImportTableWizard_layoutControl4_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl4_Text") ?? "layoutControl4";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl5.
        /// </summary>
        internal static string ImportTableWizard_layoutControl5_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl5_Text") ?? "layoutControl5";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl6.
        /// </summary>
        internal static string ImportTableWizard_layoutControl6_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControl6_Text") ?? "layoutControl6";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data source connection:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem14_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem14_Text") ?? "Data source connection:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL statement:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem16_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem16_Text") ?? "SQL statement:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create partitions using:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem17_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem17_Text") ?? "Create partitions using:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imported table name:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem18_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem18_Text") ?? "Imported table name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduce rows using:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem2_Text") ?? "Reduce rows using:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quoting style:.
        /// </summary>
        internal static string ImportTableWizard_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutControlItem3_Text") ?? "Quoting style:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How should Analysis Services connect to this data source when refreshing data?.
        /// </summary>
        internal static string ImportTableWizard_layoutImpersonationType_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutImpersonationType_Text") ?? "How should Analysis Services connect to this data source when refreshing data?";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data source name:.
        /// </summary>
        internal static string ImportTableWizard_layoutNewDataSourceName_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutNewDataSourceName_Text") ?? "Data source name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl7.
        /// </summary>
        internal static string ImportTableWizard_layoutPartitionType_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_layoutPartitionType_Text") ?? "layoutControl7";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data preview:.
        /// </summary>
        internal static string ImportTableWizard_lciPreviewMode_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_lciPreviewMode_Text") ?? "Data preview:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Source Tables/Views.
        /// </summary>
        internal static string ImportTableWizard_pageChooseSourceObjects_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageChooseSourceObjects_Text") ?? "Choose Source Tables/Views";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Confirm table import.
        /// </summary>
        internal static string ImportTableWizard_pageComplete_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageComplete_Text") ?? "Confirm table import";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data source options.
        /// </summary>
        internal static string ImportTableWizard_pageDataSourceOptions_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageDataSourceOptions_Text") ?? "Data source options";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual schema import.
        /// </summary>
        internal static string ImportTableWizard_pageManualImport_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageManualImport_Text") ?? "Manual schema import";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Data Source.
        /// </summary>
        internal static string ImportTableWizard_pageNewSource_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageNewSource_Text") ?? "New Data Source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import tables.
        /// </summary>
        internal static string ImportTableWizard_pageWelcome_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_pageWelcome_Text") ?? "Import tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview (first 100 rows):.
        /// </summary>
        internal static string ImportTableWizard_simpleLabelItem1_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_simpleLabelItem1_Text") ?? "Preview (first 100 rows):";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To continue, click Next..
        /// </summary>
        internal static string ImportTableWizard_simpleLabelItem2_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_simpleLabelItem2_Text") ?? "To continue, click Next.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string ImportTableWizard_splitContainerControl1_Panel1_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_splitContainerControl1_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string ImportTableWizard_splitContainerControl1_Panel2_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_splitContainerControl1_Panel2_Text") ?? "Panel2";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Import tables.
        /// </summary>
        internal static string ImportTableWizard_this_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_this_Text") ?? "Import tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ImportTableWizard_treeListColName_Caption {
            get {
                return ResourceManager.GetString("ImportTableWizard_treeListColName_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to l.
        /// </summary>
        internal static string ImportTableWizard_wizardControl1_Text {
            get {
                return ResourceManager.GetString("ImportTableWizard_wizardControl1_Text") ?? "l";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore invalid objects.
        /// </summary>
        internal static string ImportTranslationsDialog_chkIgnoreInvalid_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_chkIgnoreInvalid_Properties_Caption") ?? "Ignore invalid objects";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite existing translations.
        /// </summary>
        internal static string ImportTranslationsDialog_chkOverwriteExisting_Properties_Caption {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_chkOverwriteExisting_Properties_Caption") ?? "Overwrite existing translations";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ImportTranslationsDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File name:.
        /// </summary>
        internal static string ImportTranslationsDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_layoutControlItem1_Text") ?? "File name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string ImportTranslationsDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_layoutControlItem3_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string ImportTranslationsDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_layoutControlItem4_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse.
        /// </summary>
        internal static string ImportTranslationsDialog_simpleButton1_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_simpleButton1_Text") ?? "Browse";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If this is left unchecked, properties that already have a translation will not be modified..
        /// </summary>
        internal static string ImportTranslationsDialog_toolTipItem1_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_toolTipItem1_Text") ?? "If this is left unchecked, properties that already have a translation will not be modified.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If a translation references an object that does not exist in the model, an error is generated, unless this is checked..
        /// </summary>
        internal static string ImportTranslationsDialog_toolTipItem2_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_toolTipItem2_Text") ?? "If a translation references an object that does not exist in the model, an error is generated, unless this is checked.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite existing translations.
        /// </summary>
        internal static string ImportTranslationsDialog_toolTipTitleItem1_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_toolTipTitleItem1_Text") ?? "Overwrite existing translations";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore invalid objects.
        /// </summary>
        internal static string ImportTranslationsDialog_toolTipTitleItem2_Text {
            get {
                return ResourceManager.GetString("ImportTranslationsDialog_toolTipTitleItem2_Text") ?? "Ignore invalid objects";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Async Operation.
        /// </summary>
        internal static string Main_barCancelOperation_Caption {
            get {
                return ResourceManager.GetString("Main_barCancelOperation_Caption") ?? "Cancel Async Operation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to C# Script.
        /// </summary>
        internal static string Main_barCsScript_Text {
            get {
                return ResourceManager.GetString("Main_barCsScript_Text") ?? "C# Script";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Expression.
        /// </summary>
        internal static string Main_barDaxExpression_Text {
            get {
                return ResourceManager.GetString("Main_barDaxExpression_Text") ?? "DAX Expression";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Query.
        /// </summary>
        internal static string Main_barDaxQuery_Text {
            get {
                return ResourceManager.GetString("Main_barDaxQuery_Text") ?? "DAX Query";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Script.
        /// </summary>
        internal static string Main_barDaxScript_Text {
            get {
                return ResourceManager.GetString("Main_barDaxScript_Text") ?? "DAX Script";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debug.
        /// </summary>
        internal static string Main_barDebug_Text {
            get {
                return ResourceManager.GetString("Main_barDebug_Text") ?? "Debug";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main menu.
        /// </summary>
        internal static string Main_barMainMenu_Text {
            get {
                return ResourceManager.GetString("Main_barMainMenu_Text") ?? "Main menu";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metadata Translation Editor.
        /// </summary>
        internal static string Main_barMetadataTranslationEditor_Text {
            get {
                return ResourceManager.GetString("Main_barMetadataTranslationEditor_Text") ?? "Metadata Translation Editor";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perspective Editor.
        /// </summary>
        internal static string Main_barPerspectiveEditor_Text {
            get {
                return ResourceManager.GetString("Main_barPerspectiveEditor_Text") ?? "Perspective Editor";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pivot Grid.
        /// </summary>
        internal static string Main_barPivotGrid_Text {
            get {
                return ResourceManager.GetString("Main_barPivotGrid_Text") ?? "Pivot Grid";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status bar.
        /// </summary>
        internal static string Main_barStatus_Text {
            get {
                return ResourceManager.GetString("Main_barStatus_Text") ?? "Status bar";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Nothing selected).
        /// </summary>
        internal static string Main_barStatusSelection_Caption {
            get {
                return ResourceManager.GetString("Main_barStatusSelection_Caption") ?? "(Nothing selected)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table Preview.
        /// </summary>
        internal static string Main_barTablePreview_Text {
            get {
                return ResourceManager.GetString("Main_barTablePreview_Text") ?? "Table Preview";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TOM Explorer.
        /// </summary>
        internal static string Main_barTomExplorer_Text {
            get {
                return ResourceManager.GetString("Main_barTomExplorer_Text") ?? "TOM Explorer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string Main_barTools_Text {
            get {
                return ResourceManager.GetString("Main_barTools_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to notifyIcon1.
        /// </summary>
        internal static string Main_notifyIcon1_Text {
            get {
                return ResourceManager.GetString("Main_notifyIcon1_Text") ?? "notifyIcon1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready.
        /// </summary>
        internal static string Main_statusText_Caption {
            get {
                return ResourceManager.GetString("Main_statusText_Caption") ?? "Ready";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to WelriTia 3.
        /// </summary>
        internal static string Main_this_Text {
            get {
                return ResourceManager.GetString("Main_this_Text") ?? "WelriTia 3";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string ManageMacrosView_bar1_Text {
            get {
                return ResourceManager.GetString("ManageMacrosView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete macro.
        /// </summary>
        internal static string ManageMacrosView_btnDeleteMacro_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_btnDeleteMacro_Caption") ?? "Delete macro";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit macro properties.
        /// </summary>
        internal static string ManageMacrosView_btnEditMacro_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_btnEditMacro_Caption") ?? "Edit macro properties";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open macro.
        /// </summary>
        internal static string ManageMacrosView_btnOpenMacro_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_btnOpenMacro_Caption") ?? "Open macro";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid Contexts.
        /// </summary>
        internal static string ManageMacrosView_colContext_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_colContext_Caption") ?? "Valid Contexts";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string ManageMacrosView_colName_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_colName_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tooltip.
        /// </summary>
        internal static string ManageMacrosView_colTooltip_Caption {
            get {
                return ResourceManager.GetString("ManageMacrosView_colTooltip_Caption") ?? "Tooltip";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string ManageMacrosView_layoutControl1_Text {
            get {
                return ResourceManager.GetString("ManageMacrosView_layoutControl1_Text") ?? "layoutControl1";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mark &apos;&apos; as a Date Table.
        /// </summary>
        internal static string MarkAsDateTableDialog_chkDateTable_Properties_Caption {
            get {
                return ResourceManager.GetString("MarkAsDateTableDialog_chkDateTable_Properties_Caption") ?? "Mark '' as a Date Table";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to When a table is marked as a Date Table, its Data Category property is set to &quot;Time&quot; and a DateTime column is chosen as the key column of the table. This ensures that the DAX Time Intelligence functions behave correctly. &lt;href=&gt;More information&lt;/href&gt;..
        /// </summary>
        internal static string MarkAsDateTableDialog_labelControl1_Text {
            get {
                return ResourceManager.GetString("MarkAsDateTableDialog_labelControl1_Text") ?? "When a table is marked as a Date Table, its Data Category property is set to \"Time\" and a DateTime column is chosen as the key column of the table. This ensures that the DAX Time Intelligence functions behave correctly. <href=>More information</href>.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Choose a column from the table to act as key. The column must contain contiguous, unique values and the Data Type property of the column must be DateTime..
        /// </summary>
        internal static string MarkAsDateTableDialog_labelControl2_Text {
            get {
                return ResourceManager.GetString("MarkAsDateTableDialog_labelControl2_Text") ?? "Choose a column from the table to act as key. The column must contain contiguous, unique values and the Data Type property of the column must be DateTime.";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string MarkAsDateTableDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("MarkAsDateTableDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key column:.
        /// </summary>
        internal static string MarkAsDateTableDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("MarkAsDateTableDialog_layoutControlItem4_Text") ?? "Key column:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Cell.
        /// </summary>
        internal static string MessagesView_barButtonItem_CopyCell_Caption {
            get {
                return ResourceManager.GetString("MessagesView_barButtonItem_CopyCell_Caption") ?? "Copy Cell";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy &amp;Row.
        /// </summary>
        internal static string MessagesView_barButtonItem_CopyRow_Caption {
            get {
                return ResourceManager.GetString("MessagesView_barButtonItem_CopyRow_Caption") ?? "Copy &Row";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to Root Cause.
        /// </summary>
        internal static string MessagesView_barButtonItem_GoToRootCause_Caption {
            get {
                return ResourceManager.GetString("MessagesView_barButtonItem_GoToRootCause_Caption") ?? "Go to Root Cause";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Cascading Errors.
        /// </summary>
        internal static string MessagesView_barCheckItem_ShowCascadingErrors_Caption {
            get {
                return ResourceManager.GetString("MessagesView_barCheckItem_ShowCascadingErrors_Caption") ?? "Show Cascading Errors";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Caused by.
        /// </summary>
        internal static string MessagesView_colCausedBy_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colCausedBy_Caption") ?? "Caused by";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column.
        /// </summary>
        internal static string MessagesView_colColNum_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colColNum_Caption") ?? "Column";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        internal static string MessagesView_colLineNum_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colLineNum_Caption") ?? "Line";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Message.
        /// </summary>
        internal static string MessagesView_colMessage1_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colMessage1_Caption") ?? "Message";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string MessagesView_colMessageType_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colMessageType_Caption") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source.
        /// </summary>
        internal static string MessagesView_colObject1_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colObject1_Caption") ?? "Source";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        internal static string MessagesView_colObject2_Caption {
            get {
                return ResourceManager.GetString("MessagesView_colObject2_Caption") ?? "Object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string MetadataTranslationEditorView_colDescription_Caption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorView_colDescription_Caption") ?? "Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display folder.
        /// </summary>
        internal static string MetadataTranslationEditorView_colDisplayFolder_Caption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorView_colDisplayFolder_Caption") ?? "Display folder";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item.
        /// </summary>
        internal static string MetadataTranslationEditorView_colItem_Caption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorView_colItem_Caption") ?? "Item";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse....
        /// </summary>
        internal static string MetricViewImportDialog_btnBrowse_Text {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_btnBrowse_Text") ?? "Browse...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Databricks host:.
        /// </summary>
        internal static string MetricViewImportDialog_layoutItemHostName_Text {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_layoutItemHostName_Text") ?? "Databricks host:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Databricks HTTP path:.
        /// </summary>
        internal static string MetricViewImportDialog_layoutItemHttpPath_Text {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_layoutItemHttpPath_Text") ?? "Databricks HTTP path:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to YAML file path:.
        /// </summary>
        internal static string MetricViewImportDialog_layoutItemYamlPath_Text {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_layoutItemYamlPath_Text") ?? "YAML file path:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: adb-0123456789012345.0.azuredatabricks.net.
        /// </summary>
        internal static string MetricViewImportDialog_txtDatabricksHostName_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_txtDatabricksHostName_Properties_NullValuePrompt") ?? "Example: adb-0123456789012345.0.azuredatabricks.net";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example: /sql/1.0/warehouses/0123456789abcdef.
        /// </summary>
        internal static string MetricViewImportDialog_txtDatabricksHttpPath_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_txtDatabricksHttpPath_Properties_NullValuePrompt") ?? "Example: /sql/1.0/warehouses/0123456789abcdef";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string ModelProcessingView_bar1_Text {
            get {
                return ResourceManager.GetString("ModelProcessingView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse all.
        /// </summary>
        internal static string ModelProcessingView_barCollapse_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_barCollapse_Caption") ?? "Collapse all";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand all.
        /// </summary>
        internal static string ModelProcessingView_barExpand_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_barExpand_Caption") ?? "Expand all";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string ModelProcessingView_btnCancel_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_btnCancel_Caption") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel All.
        /// </summary>
        internal static string ModelProcessingView_btnCancelAll_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_btnCancelAll_Caption") ?? "Cancel All";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear completed.
        /// </summary>
        internal static string ModelProcessingView_btnClearCompleted_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_btnClearCompleted_Caption") ?? "Clear completed";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear queued.
        /// </summary>
        internal static string ModelProcessingView_btnClearQueued_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_btnClearQueued_Caption") ?? "Clear queued";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pause.
        /// </summary>
        internal static string ModelProcessingView_chkPause_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_chkPause_Caption") ?? "Pause";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string ModelProcessingView_colDescription_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_colDescription_Caption") ?? "Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration.
        /// </summary>
        internal static string ModelProcessingView_colDuration_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_colDuration_Caption") ?? "Duration";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        internal static string ModelProcessingView_colName_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_colName_Caption") ?? "Object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Progress.
        /// </summary>
        internal static string ModelProcessingView_colProgress_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_colProgress_Caption") ?? "Progress";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Time.
        /// </summary>
        internal static string ModelProcessingView_colStartTime_Caption {
            get {
                return ResourceManager.GetString("ModelProcessingView_colStartTime_Caption") ?? "Start Time";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string MoveToCollectionDialog_btnCancel_Text {
            get {
                return ResourceManager.GetString("MoveToCollectionDialog_btnCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string MoveToCollectionDialog_btnOK_Text {
            get {
                return ResourceManager.GetString("MoveToCollectionDialog_btnOK_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clone rules to collection.
        /// </summary>
        internal static string MoveToCollectionDialog_chkCopy_Properties_Caption {
            get {
                return ResourceManager.GetString("MoveToCollectionDialog_chkCopy_Properties_Caption") ?? "Clone rules to collection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Which collection do you want to move the selected rules to?.
        /// </summary>
        internal static string MoveToCollectionDialog_lblHeader_Text {
            get {
                return ResourceManager.GetString("MoveToCollectionDialog_lblHeader_Text") ?? "Which collection do you want to move the selected rules to?";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move to Collection.
        /// </summary>
        internal static string MoveToCollectionDialog_this_Text {
            get {
                return ResourceManager.GetString("MoveToCollectionDialog_this_Text") ?? "Move to Collection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Associated Columns.
        /// </summary>
        internal static string MultiCalendarManagerView_groupControl1_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_groupControl1_Text") ?? "Associated Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calendar:.
        /// </summary>
        internal static string MultiCalendarManagerView_lblCalendarCaption_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblCalendarCaption_Text") ?? "Calendar:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;none&gt;.
        /// </summary>
        internal static string MultiCalendarManagerView_lblCalendarValue_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblCalendarValue_Text") ?? "<none>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Column:.
        /// </summary>
        internal static string MultiCalendarManagerView_lblPrimaryCaption_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblPrimaryCaption_Text") ?? "Primary Column:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;none&gt;.
        /// </summary>
        internal static string MultiCalendarManagerView_lblPrimaryValue_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblPrimaryValue_Text") ?? "<none>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Unit:.
        /// </summary>
        internal static string MultiCalendarManagerView_lblTimeUnitCaption_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblTimeUnitCaption_Text") ?? "Time Unit:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;none&gt;.
        /// </summary>
        internal static string MultiCalendarManagerView_lblTimeUnitValue_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_lblTimeUnitValue_Text") ?? "<none>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search columns....
        /// </summary>
        internal static string MultiCalendarManagerView_searchControl1_Properties_NullValuePrompt {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_searchControl1_Properties_NullValuePrompt") ?? "Search columns...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string MultiCalendarManagerView_splitContainerControl1_Panel1_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_splitContainerControl1_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string MultiCalendarManagerView_splitContainerControl1_Panel2_Text {
            get {
                return ResourceManager.GetString("MultiCalendarManagerView_splitContainerControl1_Panel2_Text") ?? "Panel2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use workspace database (recommended).
        /// </summary>
        internal static string NewModelDialog_chkUseWorkspace_Properties_Caption {
            get {
                return ResourceManager.GetString("NewModelDialog_chkUseWorkspace_Properties_Caption") ?? "Use workspace database (recommended)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use workspace database.
        /// </summary>
        internal static string NewModelDialog_chkUseWorkspace_ToolTipTitle {
            get {
                return ResourceManager.GetString("NewModelDialog_chkUseWorkspace_ToolTipTitle") ?? "Use workspace database";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This value is not valid.
        /// </summary>
        internal static string NewModelDialog_conditionValidationRule1_ErrorText {
            get {
                return ResourceManager.GetString("NewModelDialog_conditionValidationRule1_ErrorText") ?? "This value is not valid";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model Name must be provided.
        /// </summary>
        internal static string NewModelDialog_conditionValidationRule2_ErrorText {
            get {
                return ResourceManager.GetString("NewModelDialog_conditionValidationRule2_ErrorText") ?? "Model Name must be provided";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility Mode.
        /// </summary>
        internal static string NewModelDialog_layoutCompatibilityMode_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_layoutCompatibilityMode_Text") ?? "Compatibility Mode";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string NewModelDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model Name.
        /// </summary>
        internal static string NewModelDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_layoutControlItem1_Text") ?? "Model Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility Level.
        /// </summary>
        internal static string NewModelDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_layoutControlItem2_Text") ?? "Compatibility Level";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When this option is checked, WelriTia will prompt you for the server name or connection string of an Analysis Services server or a Power BI service XMLA endpoint, on which a workspace database will be created. 
        ///
        ///Using a workspace database is optional but provides a number of advantages: You can easily import or update tables using the credentials stored on the server, you can preview data, run DAX queries, use VertiPaq Analyzer and perform data refresh operations.
        ///
        ///&lt;href=https://link.vendor.example/workspace&gt;More information&lt;/href&gt;..
        /// </summary>
        internal static string NewModelDialog_toolTipItem1_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipItem1_Text") ?? "When this option is checked, WelriTia will prompt you for the server name or connection string of an Analysis Services server or a Power BI service XMLA endpoint, on which a workspace database will be created. \n\nUsing a workspace database is optional but provides a number of advantages: You can easily import or update tables using the credentials stored on the server, you can preview data, run DAX queries, use VertiPaq Analyzer and perform data refresh operations.\n\n<href=https://link.vendor.example/workspace>More information</href>.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specify a Compatibility Level that matches the Analysis Services engine used as the model destination.
        ///
        ///&lt;href=https://link.vendor.example/tabular-models-compatibility-level&gt;More information&lt;/href&gt;..
        /// </summary>
        internal static string NewModelDialog_toolTipItem2_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipItem2_Text") ?? "Specify a Compatibility Level that matches the Analysis Services engine used as the model destination.\n\n<href=https://link.vendor.example/tabular-models-compatibility-level>More information</href>.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you intend to deploy the model to SQL Server or Azure Analysis Services, the Compatibility Mode must be set to &quot;AnalysisServices&quot;.
        ///
        ///For models that are to be deployed to Power BI / Fabric, you can use either mode..
        /// </summary>
        internal static string NewModelDialog_toolTipItem3_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipItem3_Text") ?? "If you intend to deploy the model to SQL Server or Azure Analysis Services, the Compatibility Mode must be set to \"AnalysisServices\".\n\nFor models that are to be deployed to Power BI / Fabric, you can use either mode.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use workspace database.
        /// </summary>
        internal static string NewModelDialog_toolTipTitleItem1_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipTitleItem1_Text") ?? "Use workspace database";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility Level.
        /// </summary>
        internal static string NewModelDialog_toolTipTitleItem2_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipTitleItem2_Text") ?? "Compatibility Level";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility Mode.
        /// </summary>
        internal static string NewModelDialog_toolTipTitleItem3_Text {
            get {
                return ResourceManager.GetString("NewModelDialog_toolTipTitleItem3_Text") ?? "Compatibility Mode";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detect.
        /// </summary>
        internal static string OdbcConnectDialog_btnDetect_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_btnDetect_Text") ?? "Detect";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication (if required by DSN).
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlGroup2_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlGroup2_Text") ?? "Authentication (if required by DSN)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlGroup3_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlGroup3_Text") ?? "Advanced";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Source Name (DSN):.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem1_Text") ?? "Data Source Name (DSN):";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional connection string properties (optional):.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem2_Text") ?? "Additional connection string properties (optional):";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Row reduction clause:.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem3_Text") ?? "Row reduction clause:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem4_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identifier quoting:.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem5_Text") ?? "Identifier quoting:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem6_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem6_Text") ?? "Username";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string OdbcConnectDialog_layoutControlItem7_Text {
            get {
                return ResourceManager.GetString("OdbcConnectDialog_layoutControlItem7_Text") ?? "Password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string OracleConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication.
        /// </summary>
        internal static string OracleConnectDialog_layoutControlGroup2_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutControlGroup2_Text") ?? "Authentication";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server.
        /// </summary>
        internal static string OracleConnectDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutControlItem1_Text") ?? "Server";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        internal static string OracleConnectDialog_layoutControlItem4_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutControlItem4_Text") ?? "Username";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string OracleConnectDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutControlItem5_Text") ?? "Password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional connection string properties (optional).
        /// </summary>
        internal static string OracleConnectDialog_layoutOptions_Text {
            get {
                return ResourceManager.GetString("OracleConnectDialog_layoutOptions_Text") ?? "Additional connection string properties (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyze.
        /// </summary>
        internal static string OverviewPage_btnAnalyze_Text {
            get {
                return ResourceManager.GetString("OverviewPage_btnAnalyze_Text") ?? "Analyze";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deobfuscate.
        /// </summary>
        internal static string OverviewPage_btnDeobfuscate_Text {
            get {
                return ResourceManager.GetString("OverviewPage_btnDeobfuscate_Text") ?? "Deobfuscate";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You agree to &lt;b&gt;consume 1 run&lt;/b&gt; to analyze this model..
        /// </summary>
        internal static string OverviewPage_chkAgree_Properties_Caption {
            get {
                return ResourceManager.GetString("OverviewPage_chkAgree_Properties_Caption") ?? "You agree to <b>consume 1 run</b> to analyze this model.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - open issues.
        /// </summary>
        internal static string OverviewPage_labelControl1_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl1_Text") ?? "- open issues";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Great! (Verified).
        /// </summary>
        internal static string OverviewPage_labelControl10_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl10_Text") ?? "Great! (Verified)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This model version is currently being analyzed.&lt;br&gt;The results will be available in a few minutes..
        /// </summary>
        internal static string OverviewPage_labelControl11_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl11_Text") ?? "This model version is currently being analyzed.<br>The results will be available in a few minutes.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It seems this model contains some issues:.
        /// </summary>
        internal static string OverviewPage_labelControl2_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl2_Text") ?? "It seems this model contains some issues:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        internal static string OverviewPage_labelControl3_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl3_Text") ?? "Open";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        internal static string OverviewPage_labelControl4_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl4_Text") ?? "Fixed";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignored.
        /// </summary>
        internal static string OverviewPage_labelControl5_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl5_Text") ?? "Ignored";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to &lt;href=https://link.vendor.example/DAXO-App&gt;app.daxoptimizer.com&lt;/href&gt; to learn more..
        /// </summary>
        internal static string OverviewPage_labelControl6_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl6_Text") ?? "Go to <href=https://link.vendor.example/DAXO-App>app.daxoptimizer.com</href> to learn more.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This model version has not yet been analyzed..
        /// </summary>
        internal static string OverviewPage_labelControl7_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl7_Text") ?? "This model version has not yet been analyzed.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to &lt;href=https://link.vendor.example/DAXO-App&gt;app.daxoptimizer.com&lt;/href&gt; to learn more..
        /// </summary>
        internal static string OverviewPage_labelControl8_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl8_Text") ?? "Go to <href=https://link.vendor.example/DAXO-App>app.daxoptimizer.com</href> to learn more.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no issues found on this version of the model!&lt;br/&gt;&lt;br/&gt;&lt;br/&gt;Go to &lt;href=https://link.vendor.example/DAXO-App&gt;app.daxoptimizer.com&lt;/href&gt; to learn more..
        /// </summary>
        internal static string OverviewPage_labelControl9_Text {
            get {
                return ResourceManager.GetString("OverviewPage_labelControl9_Text") ?? "There are no issues found on this version of the model!<br/><br/><br/>Go to <href=https://link.vendor.example/DAXO-App>app.daxoptimizer.com</href> to learn more.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string OverviewPage_layoutControl1_Text {
            get {
                return ResourceManager.GetString("OverviewPage_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblCalcItems_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblCalcItems_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of calculation group items in the model, at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblCalcItems_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblCalcItems_ToolTip") ?? "Number of calculation group items in the model, at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation Group Items.
        /// </summary>
        internal static string OverviewPage_lblCalcItems_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblCalcItems_ToolTipTitle") ?? "Calculation Group Items";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblColumns_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblColumns_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of columns in the model, at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblColumns_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblColumns_ToolTip") ?? "Number of columns in the model, at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string OverviewPage_lblColumns_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblColumns_ToolTipTitle") ?? "Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - GB.
        /// </summary>
        internal static string OverviewPage_lblDatabase_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblDatabase_Text") ?? "- GB";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The size of the database at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblDatabase_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblDatabase_ToolTip") ?? "The size of the database at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database size.
        /// </summary>
        internal static string OverviewPage_lblDatabase_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblDatabase_ToolTipTitle") ?? "Database size";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Name.
        /// </summary>
        internal static string OverviewPage_lblFileName_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblFileName_Text") ?? "File Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblFixedIssuesCount_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblFixedIssuesCount_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblIgnoredIssuesCount_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblIgnoredIssuesCount_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblKpis_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblKpis_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of KPIs in the model, at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblKpis_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblKpis_ToolTip") ?? "Number of KPIs in the model, at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to KPIs.
        /// </summary>
        internal static string OverviewPage_lblKpis_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblKpis_ToolTipTitle") ?? "KPIs";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last update.
        /// </summary>
        internal static string OverviewPage_lblLastUpdate_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblLastUpdate_Text") ?? "Last update";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max col size.
        /// </summary>
        internal static string OverviewPage_lblMaxColSize_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblMaxColSize_Text") ?? "Max col size";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - MB.
        /// </summary>
        internal static string OverviewPage_lblMaxColSizeValue_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblMaxColSizeValue_Text") ?? "- MB";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max rows.
        /// </summary>
        internal static string OverviewPage_lblMaxRows_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblMaxRows_Text") ?? "Max rows";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to - M.
        /// </summary>
        internal static string OverviewPage_lblMaxRowsValue_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblMaxRowsValue_Text") ?? "- M";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblMeasures_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblMeasures_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of measures in the model, at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblMeasures_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblMeasures_ToolTip") ?? "Number of measures in the model, at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measures.
        /// </summary>
        internal static string OverviewPage_lblMeasures_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblMeasures_ToolTipTitle") ?? "Measures";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This model is obfuscated. Click the button below to deobfuscate..
        /// </summary>
        internal static string OverviewPage_lblObfuscated_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblObfuscated_Text") ?? "This model is obfuscated. Click the button below to deobfuscate.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblOpenIssuesCount_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblOpenIssuesCount_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblTablePermission_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblTablePermission_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of RLS filter expressions in the model, at the time the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblTablePermission_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblTablePermission_ToolTip") ?? "Number of RLS filter expressions in the model, at the time the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table Permissions (RLS).
        /// </summary>
        internal static string OverviewPage_lblTablePermission_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblTablePermission_ToolTipTitle") ?? "Table Permissions (RLS)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -.
        /// </summary>
        internal static string OverviewPage_lblTables_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblTables_Text") ?? "-";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of tables in the model, at the time when the VPAX statistics were collected..
        /// </summary>
        internal static string OverviewPage_lblTables_ToolTip {
            get {
                return ResourceManager.GetString("OverviewPage_lblTables_ToolTip") ?? "Number of tables in the model, at the time when the VPAX statistics were collected.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string OverviewPage_lblTables_ToolTipTitle {
            get {
                return ResourceManager.GetString("OverviewPage_lblTables_ToolTipTitle") ?? "Tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation groups and RLS filters are not analyzed.&lt;br&gt;&lt;href=https://link.vendor.example/DAXO-Unsup-DAX&gt;Learn more&lt;/href&gt;.
        /// </summary>
        internal static string OverviewPage_lblWarning_Text {
            get {
                return ResourceManager.GetString("OverviewPage_lblWarning_Text") ?? "Calculation groups and RLS filters are not analyzed.<br><href=https://link.vendor.example/DAXO-Unsup-DAX>Learn more</href>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to progressPanel1.
        /// </summary>
        internal static string OverviewPage_progressPanel1_Text {
            get {
                return ResourceManager.GetString("OverviewPage_progressPanel1_Text") ?? "progressPanel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item.
        /// </summary>
        internal static string PerspectiveEditorView_colName_Caption {
            get {
                return ResourceManager.GetString("PerspectiveEditorView_colName_Caption") ?? "Item";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values.
        /// </summary>
        internal static string PivotGridView_pivotGrid_OptionsDataField_Caption {
            get {
                return ResourceManager.GetString("PivotGridView_pivotGrid_OptionsDataField_Caption") ?? "Values";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sign in....
        /// </summary>
        internal static string PowerBIConnectDialog_btnSignIn_Text {
            get {
                return ResourceManager.GetString("PowerBIConnectDialog_btnSignIn_Text") ?? "Sign in...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workspaces:.
        /// </summary>
        internal static string PowerBIConnectDialog_labelControl2_Text {
            get {
                return ResourceManager.GetString("PowerBIConnectDialog_labelControl2_Text") ?? "Workspaces:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Click to sign in to the Power BI Service).
        /// </summary>
        internal static string PowerBIConnectDialog_lblStatus_Text {
            get {
                return ResourceManager.GetString("PowerBIConnectDialog_lblStatus_Text") ?? "(Click to sign in to the Power BI Service)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to treeListColumn1.
        /// </summary>
        internal static string PreferencesDialog_treeListColumn1_Caption {
            get {
                return ResourceManager.GetString("PreferencesDialog_treeListColumn1_Caption") ?? "treeListColumn1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string PropertyGridView_bar1_Text {
            get {
                return ResourceManager.GetString("PropertyGridView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alphabetical.
        /// </summary>
        internal static string PropertyGridView_chkAlphabetical_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_chkAlphabetical_Caption") ?? "Alphabetical";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Categorized.
        /// </summary>
        internal static string PropertyGridView_chkCategorized_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_chkCategorized_Caption") ?? "Categorized";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show changes.
        /// </summary>
        internal static string PropertyGridView_chkChangedOnly_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_chkChangedOnly_Caption") ?? "Show changes";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property descriptions.
        /// </summary>
        internal static string PropertyGridView_chkHelp_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_chkHelp_Caption") ?? "Property descriptions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only advanced properties with values.
        /// </summary>
        internal static string PropertyGridView_chkWithValues_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_chkWithValues_Caption") ?? "Only advanced properties with values";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced.
        /// </summary>
        internal static string PropertyGridView_tabAdvanced_Text {
            get {
                return ResourceManager.GetString("PropertyGridView_tabAdvanced_Text") ?? "Advanced";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic.
        /// </summary>
        internal static string PropertyGridView_tabBasic_Text {
            get {
                return ResourceManager.GetString("PropertyGridView_tabBasic_Text") ?? "Basic";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to barEditItem1.
        /// </summary>
        internal static string PropertyGridView_txtSearch_Caption {
            get {
                return ResourceManager.GetString("PropertyGridView_txtSearch_Caption") ?? "barEditItem1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (No DAX properties).
        /// </summary>
        internal static string QuickEditorView_barItemLink_Caption {
            get {
                return ResourceManager.GetString("QuickEditorView_barItemLink_Caption") ?? "(No DAX properties)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property.
        /// </summary>
        internal static string QuickEditorView_barPropertyNavigation_Caption {
            get {
                return ResourceManager.GetString("QuickEditorView_barPropertyNavigation_Caption") ?? "Property";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Script Tools.
        /// </summary>
        internal static string QuickEditorView_barScriptTools_Text {
            get {
                return ResourceManager.GetString("QuickEditorView_barScriptTools_Text") ?? "DAX Script Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        internal static string QuickEditorView_btnBack_Caption {
            get {
                return ResourceManager.GetString("QuickEditorView_btnBack_Caption") ?? "Back";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward.
        /// </summary>
        internal static string QuickEditorView_btnForward_Caption {
            get {
                return ResourceManager.GetString("QuickEditorView_btnForward_Caption") ?? "Forward";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the dropdown to navigate to different properties within the current object..
        /// </summary>
        internal static string QuickEditorView_toolTipItem1_Text {
            get {
                return ResourceManager.GetString("QuickEditorView_toolTipItem1_Text") ?? "Use the dropdown to navigate to different properties within the current object.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property navigation.
        /// </summary>
        internal static string QuickEditorView_toolTipTitleItem1_Text {
            get {
                return ResourceManager.GetString("QuickEditorView_toolTipTitleItem1_Text") ?? "Property navigation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string RefreshOverrideProfileEditor_layoutControl1_Text {
            get {
                return ResourceManager.GetString("RefreshOverrideProfileEditor_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile name:.
        /// </summary>
        internal static string RefreshOverrideProfileEditor_layoutProfileName_Text {
            get {
                return ResourceManager.GetString("RefreshOverrideProfileEditor_layoutProfileName_Text") ?? "Profile name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TMSL definition:.
        /// </summary>
        internal static string RefreshOverrideProfileEditor_layoutTMSL_Text {
            get {
                return ResourceManager.GetString("RefreshOverrideProfileEditor_layoutTMSL_Text") ?? "TMSL definition:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Learn more.
        /// </summary>
        internal static string RefreshOverrideProfileEditor_lblLearnMoreLink_Text {
            get {
                return ResourceManager.GetString("RefreshOverrideProfileEditor_lblLearnMoreLink_Text") ?? "Learn more";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name cannot be blank.
        /// </summary>
        internal static string SaveMacroDialog_conditionValidationRule1_ErrorText {
            get {
                return ResourceManager.GetString("SaveMacroDialog_conditionValidationRule1_ErrorText") ?? "Name cannot be blank";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string SaveMacroDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This option allows you to specify a C# expression which should evaluate to either true or false. This is useful if you need your macro to become enabled/disabled depending on the current selection (i.e. the content of the &lt;b&gt;Selected&lt;/b&gt; object)..
        /// </summary>
        internal static string SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTip {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTip") ?? "This option allows you to specify a C# expression which should evaluate to either true or false. This is useful if you need your macro to become enabled/disabled depending on the current selection (i.e. the content of the <b>Selected</b> object).";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro enabled condition.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTipTitle {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlGroup1_OptionsToolTip_ToolTipTitle") ?? "Macro enabled condition";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro enabled condition (advanced).
        /// </summary>
        internal static string SaveMacroDialog_layoutControlGroup1_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlGroup1_Text") ?? "Macro enabled condition (advanced)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide a name for the macro. The name does not have to be unique, as all macros are assigned a unique, sequential ID. It&apos;s possible to create a nested structure using backslashes, i.e.: My macros\Hello World.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTip {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTip") ?? "Provide a name for the macro. The name does not have to be unique, as all macros are assigned a unique, sequential ID. It's possible to create a nested structure using backslashes, i.e.: My macros\\Hello World";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro name.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTipTitle {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem1_OptionsToolTip_ToolTipTitle") ?? "Macro name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro name:.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem1_Text") ?? "Macro name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide an optional tooltip for the macro..
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTip {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTip") ?? "Provide an optional tooltip for the macro.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro tooltip.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTipTitle {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem2_OptionsToolTip_ToolTipTitle") ?? "Macro tooltip";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro tooltip (optional):.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem2_Text") ?? "Macro tooltip (optional):";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose the types of items that will allow execution of the macro, when selected in the TOM Explorer (select at least one type)..
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTip {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTip") ?? "Choose the types of items that will allow execution of the macro, when selected in the TOM Explorer (select at least one type).";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro context.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTipTitle {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem3_OptionsToolTip_ToolTipTitle") ?? "Macro context";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro context:.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem3_Text") ?? "Macro context:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Macro enabled condition.
        /// </summary>
        internal static string SaveMacroDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("SaveMacroDialog_layoutControlItem5_Text") ?? "Macro enabled condition";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Type.
        /// </summary>
        internal static string SchemaCompareDialog_colImportedDataType_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colImportedDataType_Caption") ?? "Import Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Source Column.
        /// </summary>
        internal static string SchemaCompareDialog_colImportedSourceColumn_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colImportedSourceColumn_Caption") ?? "Import Source Column";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        internal static string SchemaCompareDialog_colObject_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colObject_Caption") ?? "Object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation.
        /// </summary>
        internal static string SchemaCompareDialog_colOperation_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colOperation_Caption") ?? "Operation";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Column Name.
        /// </summary>
        internal static string SchemaCompareDialog_colSourceColumn_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colSourceColumn_Caption") ?? "Source Column Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Type.
        /// </summary>
        internal static string SchemaCompareDialog_colSourceDataType_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colSourceDataType_Caption") ?? "Source Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Description.
        /// </summary>
        internal static string SchemaCompareDialog_colSourceDescription_Caption {
            get {
                return ResourceManager.GetString("SchemaCompareDialog_colSourceDescription_Caption") ?? "Source Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string ScriptOutputForm_btnClose_Text {
            get {
                return ResourceManager.GetString("ScriptOutputForm_btnClose_Text") ?? "Close";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy to clipboard.
        /// </summary>
        internal static string ScriptOutputForm_btnCopy_Text {
            get {
                return ResourceManager.GetString("ScriptOutputForm_btnCopy_Text") ?? "Copy to clipboard";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t show more outputs.
        /// </summary>
        internal static string ScriptOutputForm_chkDontShow_Properties_Caption {
            get {
                return ResourceManager.GetString("ScriptOutputForm_chkDontShow_Properties_Caption") ?? "Don't show more outputs";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check this to prevent this dialog from showing up on any further Output()-statements in the current script execution.
        ///The dialog may show up again the next time a script is executed..
        /// </summary>
        internal static string ScriptOutputForm_chkDontShow_ToolTip {
            get {
                return ResourceManager.GetString("ScriptOutputForm_chkDontShow_ToolTip") ?? "Check this to prevent this dialog from showing up on any further Output()-statements in the current script execution.\nThe dialog may show up again the next time a script is executed.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel1.
        /// </summary>
        internal static string ScriptOutputForm_dataSplitter_Panel1_Text {
            get {
                return ResourceManager.GetString("ScriptOutputForm_dataSplitter_Panel1_Text") ?? "Panel1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Panel2.
        /// </summary>
        internal static string ScriptOutputForm_dataSplitter_Panel2_Text {
            get {
                return ResourceManager.GetString("ScriptOutputForm_dataSplitter_Panel2_Text") ?? "Panel2";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script Output.
        /// </summary>
        internal static string ScriptOutputForm_this_Text {
            get {
                return ResourceManager.GetString("ScriptOutputForm_this_Text") ?? "Script Output";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string ScriptPreviewDialog_okButton_Text {
            get {
                return ResourceManager.GetString("ScriptPreviewDialog_okButton_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert.
        /// </summary>
        internal static string ScriptPreviewDialog_revertButton_Text {
            get {
                return ResourceManager.GetString("ScriptPreviewDialog_revertButton_Text") ?? "Revert";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script Preview - Model Changes.
        /// </summary>
        internal static string ScriptPreviewDialog_this_Text {
            get {
                return ResourceManager.GetString("ScriptPreviewDialog_this_Text") ?? "Script Preview - Model Changes";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Document.
        /// </summary>
        internal static string SearchResultsView_colEditor_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colEditor_Caption") ?? "Document";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        internal static string SearchResultsView_colLocation_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colLocation_Caption") ?? "Location";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object.
        /// </summary>
        internal static string SearchResultsView_colObjectName_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colObjectName_Caption") ?? "Object";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parent.
        /// </summary>
        internal static string SearchResultsView_colObjectParentName_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colObjectParentName_Caption") ?? "Parent";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property.
        /// </summary>
        internal static string SearchResultsView_colObjectProperty_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colObjectProperty_Caption") ?? "Property";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string SearchResultsView_colObjectTypeName_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colObjectTypeName_Caption") ?? "Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        internal static string SearchResultsView_colText_Caption {
            get {
                return ResourceManager.GetString("SearchResultsView_colText_Caption") ?? "Text";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CL.
        /// </summary>
        internal static string SelectDatabaseDialog_colCompatibilityLevel_Caption {
            get {
                return ResourceManager.GetString("SelectDatabaseDialog_colCompatibilityLevel_Caption") ?? "CL";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Processed.
        /// </summary>
        internal static string SelectDatabaseDialog_colLastProcessed1_Caption {
            get {
                return ResourceManager.GetString("SelectDatabaseDialog_colLastProcessed1_Caption") ?? "Last Processed";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string SelectDatabaseDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("SelectDatabaseDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database Name.
        /// </summary>
        internal static string SelectDatabaseDialog_layoutDatabaseName_Text {
            get {
                return ResourceManager.GetString("SelectDatabaseDialog_layoutDatabaseName_Text") ?? "Database Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string SelectDisplayFolderDialog_colName_Caption {
            get {
                return ResourceManager.GetString("SelectDisplayFolderDialog_colName_Caption") ?? "Name";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControlGroup2_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControlGroup2_Text") ?? "Authentication";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControlItem1_Text") ?? "Server";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warehouse.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControlItem2_Text") ?? "Warehouse";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database (optional).
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControlItem3_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControlItem3_Text") ?? "Database (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authenticator.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutControlItem6_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutControlItem6_Text") ?? "Authenticator";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional connection string properties (optional).
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutOptions_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutOptions_Text") ?? "Additional connection string properties (optional)";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutPassword_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutPassword_Text") ?? "Password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Private key file.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutPrivateKeyFile_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutPrivateKeyFile_Text") ?? "Private key file";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        internal static string SnowflakeConnectDialog_layoutUserName_Text {
            get {
                return ResourceManager.GetString("SnowflakeConnectDialog_layoutUserName_Text") ?? "Username";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced....
        /// </summary>
        internal static string SqlConnectDialog_btnAdvanced_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_btnAdvanced_Text") ?? "Advanced...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt connection.
        /// </summary>
        internal static string SqlConnectDialog_chkEncrypt_Properties_Caption {
            get {
                return ResourceManager.GetString("SqlConnectDialog_chkEncrypt_Properties_Caption") ?? "Encrypt connection";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember password.
        /// </summary>
        internal static string SqlConnectDialog_chkRememberPassword_Properties_Caption {
            get {
                return ResourceManager.GetString("SqlConnectDialog_chkRememberPassword_Properties_Caption") ?? "Remember password";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to layoutControl1.
        /// </summary>
        internal static string SqlConnectDialog_layoutControl1_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutControl1_Text") ?? "layoutControl1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server name:.
        /// </summary>
        internal static string SqlConnectDialog_layoutControlItem1_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutControlItem1_Text") ?? "Server name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication:.
        /// </summary>
        internal static string SqlConnectDialog_layoutControlItem2_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutControlItem2_Text") ?? "Authentication:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string SqlConnectDialog_layoutControlItem5_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutControlItem5_Text") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database:.
        /// </summary>
        internal static string SqlConnectDialog_layoutControlItem7_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutControlItem7_Text") ?? "Database:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password:.
        /// </summary>
        internal static string SqlConnectDialog_layoutPassword_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutPassword_Text") ?? "Password:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name:.
        /// </summary>
        internal static string SqlConnectDialog_layoutUserName_Text {
            get {
                return ResourceManager.GetString("SqlConnectDialog_layoutUserName_Text") ?? "User name:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TOM Explorer.
        /// </summary>
        internal static string TabularExplorerView_barTabularObjectExplorer_Text {
            get {
                return ResourceManager.GetString("TabularExplorerView_barTabularObjectExplorer_Text") ?? "TOM Explorer";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Type.
        /// </summary>
        internal static string TabularExplorerView_colDataType_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colDataType_Caption") ?? "Data Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        internal static string TabularExplorerView_colDescription_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colDescription_Caption") ?? "Description";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string TabularExplorerView_colExpression_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colExpression_Caption") ?? "Expression";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format.
        /// </summary>
        internal static string TabularExplorerView_colFormatString_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colFormatString_Caption") ?? "Format";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string TabularExplorerView_colName_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colName_Caption") ?? "Name";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object Type.
        /// </summary>
        internal static string TabularExplorerView_colObjectType_Caption {
            get {
                return ResourceManager.GetString("TabularExplorerView_colObjectType_Caption") ?? "Object Type";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 🡹 Package updates available.
        /// </summary>
        internal static string TabularExplorerView_labelControl_PackageUpdate_Text {
            get {
                return ResourceManager.GetString("TabularExplorerView_labelControl_PackageUpdate_Text") ?? "🡹 Package updates available";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string UrlInputDialog_btnCancel_Text {
            get {
                return ResourceManager.GetString("UrlInputDialog_btnCancel_Text") ?? "Cancel";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string UrlInputDialog_btnOK_Text {
            get {
                return ResourceManager.GetString("UrlInputDialog_btnOK_Text") ?? "OK";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter a URL that will resolve to a JSON document containing a set of Best Practice Rules:.
        /// </summary>
        internal static string UrlInputDialog_lblText_Text {
            get {
                return ResourceManager.GetString("UrlInputDialog_lblText_Text") ?? "Enter a URL that will resolve to a JSON document containing a set of Best Practice Rules:";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter Rule File URL.
        /// </summary>
        internal static string UrlInputDialog_this_Text {
            get {
                return ResourceManager.GetString("UrlInputDialog_this_Text") ?? "Enter Rule File URL";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string VertiPaqAnalyzerView_bar1_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_bar1_Text") ?? "Tools";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string VertiPaqAnalyzerView_barBtnColumns_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_barBtnColumns_Caption") ?? "Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partitions.
        /// </summary>
        internal static string VertiPaqAnalyzerView_barBtnPartitions_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_barBtnPartitions_Caption") ?? "Partitions";
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Relationships.
        /// </summary>
        internal static string VertiPaqAnalyzerView_barBtnRelationships_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_barBtnRelationships_Caption") ?? "Relationships";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        internal static string VertiPaqAnalyzerView_barBtnSummary_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_barBtnSummary_Caption") ?? "Summary";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string VertiPaqAnalyzerView_barBtnTables_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_barBtnTables_Caption") ?? "Tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collect Stats.
        /// </summary>
        internal static string VertiPaqAnalyzerView_btnCollect_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_btnCollect_Caption") ?? "Collect Stats";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obfuscated Export....
        /// </summary>
        internal static string VertiPaqAnalyzerView_btnExportObfuscated_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_btnExportObfuscated_Caption") ?? "Obfuscated Export...";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        internal static string VertiPaqAnalyzerView_btnExportStats_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_btnExportStats_Caption") ?? "Export";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import.
        /// </summary>
        internal static string VertiPaqAnalyzerView_btnImportStats_Caption {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_btnImportStats_Caption") ?? "Import";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;href=&quot;https://link.vendor.example/sqlbi-vertipaq-analyzer&quot;&gt;VertiPaq Analyzer&lt;/href&gt; can collect detailed statistics about the size and cardinality of the tables, columns and relationships within your model.
        ///
        ///Open a model from any instance of Analysis Services and click &quot;Collect Stats&quot; to get started..
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl1_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl1_Text") ?? "<href=\"https://link.vendor.example/sqlbi-vertipaq-analyzer\">VertiPaq Analyzer</href> can collect detailed statistics about the size and cardinality of the tables, columns and relationships within your model.\n\nOpen a model from any instance of Analysis Services and click \"Collect Stats\" to get started.";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Size.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl2_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl2_Text") ?? "Total Size";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Refresh.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl3_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl3_Text") ?? "Last Refresh";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analysis Date.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl4_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl4_Text") ?? "Analysis Date";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compatibility Mode.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl5_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl5_Text") ?? "Compatibility Mode";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl6_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl6_Text") ?? "Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl7_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl7_Text") ?? "Tables";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level.
        /// </summary>
        internal static string VertiPaqAnalyzerView_labelControl8_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_labelControl8_Text") ?? "Level";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;AnalysisDate&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblAnalysisDate_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblAnalysisDate_Text") ?? "<AnalysisDate>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Columns&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblColumns_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblColumns_Text") ?? "<Columns>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;CL&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblCompatibilityLevel_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblCompatibilityLevel_Text") ?? "<CL>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;CompatMode&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblCompatibilityMode_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblCompatibilityMode_Text") ?? "<CompatMode>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;LastRefresh&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblLastRefresh_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblLastRefresh_Text") ?? "<LastRefresh>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;ModelName&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblModelName_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblModelName_Text") ?? "<ModelName>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Size&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblSize_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblSize_Text") ?? "<Size>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;Tables&gt;.
        /// </summary>
        internal static string VertiPaqAnalyzerView_lblTables_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_lblTables_Text") ?? "<Tables>";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string VertiPaqAnalyzerView_pictureEdit1_Properties_NullText {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_pictureEdit1_Properties_NullText") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        internal static string VertiPaqAnalyzerView_pictureEdit2_Properties_NullText {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_pictureEdit2_Properties_NullText") ?? " ";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabColumns_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabColumns_Text") ?? "Columns";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partitions.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabPartitions_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabPartitions_Text") ?? "Partitions";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationships.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabRelationships_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabRelationships_Text") ?? "Relationships";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to xtraTabPage1.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabStart_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabStart_Text") ?? "xtraTabPage1";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Summary.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabSummary_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabSummary_Text") ?? "Summary";
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables.
        /// </summary>
        internal static string VertiPaqAnalyzerView_tabTables_Text {
            get {
                return ResourceManager.GetString("VertiPaqAnalyzerView_tabTables_Text") ?? "Tables";
            }
        }
    }
}
