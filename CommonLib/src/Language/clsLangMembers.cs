/*
 * Holds the display text for the program's forms, buttons, menus, tooltips, grid column headers,
 * status-bar entries and message boxes, one public string field per item. Each field starts with
 * an English default set by its own initialiser. The class has no methods and no constructor of
 * its own, so a value changes only when code assigns to the field. Field names follow one layout:
 * a module prefix (Common, ImageStitchery, WorkArea, EZDesign), then a form or strip name, then an
 * area word such as Body, DGV, tsMain or menuStrip1, then two number segments, then the control or
 * message name. NameRulerCt is the only static member.
 */
using System;
using System.Drawing;

namespace CommonLib.Language
{
    /// <summary>
    /// Every string field here is a public, writable instance field with an inline initialiser. A
    /// new instance therefore starts with all the default texts, and a change made on one instance
    /// does not affect any other. With no constructor declared, the default parameterless one runs
    /// the initialisers in the order the fields appear. The XML summary blocks hold only a region
    /// number, and the C# compiler attaches each one to the single member that follows it, not to
    /// the whole group.
    /// </summary>
    public class clsLangMembers
    {
        /// <summary>
        /// This is the one static field, so a single value is shared by every instance and every
        /// caller in the process. It is neither const nor readonly, so any code can overwrite it at
        /// run time. None of the instance strings below read it or change with it.
        /// </summary>
        public static int NameRulerCt = 6;

        #region Common
        #region 121 Common FORM
        /// <summary>
        /// 121
        /// </summary>
        public string Common_FORM_Body_0_0_btnOriginal = "Original"; //fmOldColors
        /// <summary>
        /// The shared dialog captions carry no access-key ampersand and no trailing punctuation.
        /// This differs from the top-level EZDesign menu captions further down, which embed a
        /// letter such as (&amp;F).
        /// </summary>
        public string Common_FORM_Body_0_0_btnYes = "Yes";
        /// <summary>
        /// The field name ends in YesAll, while the text reads 'Yes to All' with spaces. Find this
        /// button by field name rather than by its visible caption.
        /// </summary>
        public string Common_FORM_Body_0_0_btnYesAll = "Yes to All";
        public string Common_FORM_Body_0_0_btnNo = "No";
        public string Common_FORM_Body_0_0_btnOk = "OK";
        /// <summary>
        /// Cancel and Close share their wording with fields in other regions, such as the
        /// ImageStitchery Cancel and the 3D preview Close. They are still separate fields, so each
        /// screen's text changes independently.
        /// </summary>
        public string Common_FORM_Body_0_0_btnCancel = "Cancel";
        public string Common_FORM_Body_0_0_btnClose = "Close";
        /// <summary>
        /// Finish, Previous and Next use the same 0_0 body segments as the dialog buttons above, so
        /// every caption in this region falls in one numbered group. The ImageStitchery btnReturn
        /// also shows 'Finish', but it is a different field.
        /// </summary>
        public string Common_FORM_Body_0_0_btnFinish = "Finish";
        public string Common_FORM_Body_0_0_btnPrevious = "Previous";
        public string Common_FORM_Body_0_0_btnNext = "Next";
        #endregion

        #region 122 Common\ColorsControl
        /// <summary>
        /// 122
        /// </summary>
        public string Common_ColorsControl_Body_1_0_btnNone = "None"; //fmColorsControl
        /// <summary>
        /// The text ends in a space followed by three dots. Both are part of the value and are
        /// shown exactly as written wherever the string is used unchanged.
        /// </summary>
        public string Common_ColorsControl_Body_1_0_btnCustom = "Custom Color ...";

        /// <summary>
        /// For a form's own caption field, the control-name segment repeats the form name
        /// (frmColorsControl ... _frmColorsControl). The same doubling marks the caption field of
        /// most forms below, for example Common_frmFabricData_..._frmFabricData. The form segment
        /// also changes here from ColorsControl to frmColorsControl, and the number pair moves from
        /// 1_0 to 2_0 within the same region.
        /// </summary>
        public string Common_frmColorsControl_Body_2_0_frmColorsControl = "Colors Control";
        public string Common_frmColorsControl_Body_2_0_groupBox_PenColor = "Pen Color";
        public string Common_frmColorsControl_Body_2_0_groupBox_FillColor = "Fill Color";
        /// <summary>
        /// The title label reads 'Color Control' while the form caption above reads 'Colors
        /// Control'. They are separate fields, so changing one leaves the other as it is.
        /// </summary>
        public string Common_frmColorsControl_Body_2_0_label_Title = "Color Control";
        #endregion

        #region 123 Common\FabricData
        /// <summary>
        /// 123
        /// </summary>
        public string Common_frmFabricData_Body_3_0_frmFabricData = "Fabric Data"; //fmFabricData

        public string Common_frmFabricData_Body_3_0_White = "White";//Display name of the fabric color name
        /// <summary>
        /// Twenty-five colour names run from White to Deep Purple. Each field name uses the display
        /// text with spaces turned into underscores, so 'Light gray' becomes ..._Light_gray.
        /// Multi-word colours therefore have one more underscore-separated segment in their names
        /// than single-word ones.
        /// </summary>
        public string Common_frmFabricData_Body_3_0_Black = "Black";
        public string Common_frmFabricData_Body_3_0_Light_gray = "Light gray";
        /// <summary>
        /// Gray has only light and dark variants. Pink, red, orange, green, blue and purple each
        /// have three shades, yellow has two and brown has one. The darker qualifier is 'Deep' for
        /// pink, orange, green and purple, and 'Dark' for red and blue.
        /// </summary>
        public string Common_frmFabricData_Body_3_0_Dark_gray = "Dark gray";
        public string Common_frmFabricData_Body_3_0_Light_Pink = "Light Pink";
        public string Common_frmFabricData_Body_3_0_Pink = "Pink";
        public string Common_frmFabricData_Body_3_0_Deep_Pink = "Deep Pink";
        public string Common_frmFabricData_Body_3_0_Light_Red = "Light Red";
        public string Common_frmFabricData_Body_3_0_Red = "Red";
        public string Common_frmFabricData_Body_3_0_Dark_Red = "Dark Red";
        public string Common_frmFabricData_Body_3_0_Light_Orange = "Light Orange";
        public string Common_frmFabricData_Body_3_0_Orange = "Orange";
        public string Common_frmFabricData_Body_3_0_Deep_Orange = "Deep Orange";
        public string Common_frmFabricData_Body_3_0_Light_Yellow = "Light Yellow";
        public string Common_frmFabricData_Body_3_0_Yellow = "Yellow";
        public string Common_frmFabricData_Body_3_0_Brown = "Brown";
        public string Common_frmFabricData_Body_3_0_Light_Green = "Light Green";
        public string Common_frmFabricData_Body_3_0_Green = "Green";
        public string Common_frmFabricData_Body_3_0_Deep_Green = "Deep Green";
        public string Common_frmFabricData_Body_3_0_Light_Blue = "Light Blue";
        public string Common_frmFabricData_Body_3_0_Blue = "Blue";
        public string Common_frmFabricData_Body_3_0_Dark_Blue = "Dark Blue";
        public string Common_frmFabricData_Body_3_0_Light_Purple = "Light Purple";
        public string Common_frmFabricData_Body_3_0_Purple = "Purple";
        public string Common_frmFabricData_Body_3_0_Deep_Purple = "Deep Purple";
        #endregion

        #region 124 Common\FeatherPatternSelector
        /// <summary>
        /// 124
        /// </summary>
        public string Common_frmFeatherPatternSelector_Body_4_0_frmFeatherPatternSelector = "FeatherPattern"; //fmFeatherPatternSelector
        /// <summary>
        /// The form caption just above is the single word 'FeatherPattern' with no space, while
        /// these two button texts are two words each. Every value is displayed exactly as written.
        /// </summary>
        public string Common_frmFeatherPatternSelector_Body_4_0_btnSystemPattern = "System Pattern";
        public string Common_frmFeatherPatternSelector_Body_4_0_btnUserPattern = "User Pattern";
        #endregion

        #region 125 Common\MarkSelector
        /// <summary>
        /// 125
        /// </summary>
        public string Common_frmMarkSelector_Body_5_0_frmMarkSelector = "Mark List"; //fmMarkSelector
        #endregion

        #region 126 Common\MotifSelector
        /// <summary>
        /// 126
        /// </summary>
        public string Common_frmMotifSelector_Body_6_0_frmMotifSelector = "Motif List"; //fmMotifSelector
        #endregion

        #region 127 Common\NewColor
        /// <summary>
        /// 127
        /// </summary>
        public string Common_frmNewColor_Body_7_0_frmNewColor = "Edit Color"; //fmNewColor
        /// <summary>
        /// Labels in this form end with a space and an ASCII colon (' :'). Several other forms use
        /// the full-width '：' (U+FF1A) instead, so code that trims, splits or compares on ':'
        /// treats the two groups differently.
        /// </summary>
        public string Common_frmNewColor_Body_7_0_label_BrandName = "Brand Name :";
        public string Common_frmNewColor_Body_7_0_label_ColorName = "Color Name :";
        public string Common_frmNewColor_Body_7_0_label_ColorNo = "Color No :";
        public string Common_frmNewColor_Body_7_0_btnColor = "Pick Color";
        /// <summary>
        /// The three channel labels are listed Blue, Green, Red, which is the reverse of RGB order.
        /// Each keeps the ' :' ending used by the other labels of this form.
        /// </summary>
        public string Common_frmNewColor_Body_7_0_label_BlueValue = "Blue :";
        public string Common_frmNewColor_Body_7_0_label_GreenValue = "Green :";
        public string Common_frmNewColor_Body_7_0_label_RedValue = "Red :";
        #endregion

        #region 128 Common\UserThread
        /// <summary>
        /// 128
        /// </summary>
        public string Common_frmNewUserThread_Body_8_0_frmNewUserThread = "New User Thread"; //fmNewUserThread
        /// <summary>
        /// The only label of this form uses the same ' :' ending as the NewColor labels. The form
        /// caption above sits in segment 8_0.
        /// </summary>
        public string Common_frmNewUserThread_Body_8_0_label_ThreadName = "Thread Name :";
        #endregion

        #region 129 Common\ThreadList
        /// <summary>
        /// 129
        /// </summary>
        public string Common_frmThreadList_Body_9_0_frmThreadList = "Thread List"; //fmThreadList
        /// <summary>
        /// The text ends in the full-width colon U+FF1A, not ASCII ':'. A search for 'Brand List:'
        /// written with an ASCII colon will not find it.
        /// </summary>
        public string Common_frmThreadList_Body_9_0_label_BrandList = "Brand List：";
        public string Common_frmThreadList_Body_9_0_btnUserThread = "User Thread";
        /// <summary>
        /// 'No :' uses the ASCII colon with a leading space, so within this one form the colon
        /// style differs from the full-width colon of the Brand List label.
        /// </summary>
        public string Common_frmThreadList_Body_9_0_lblNo = "No :";
        public string Common_frmThreadList_Body_9_0_btnFind = "Find";
        #endregion

        #region 1210 Common\UserThread
        /// <summary>
        /// 1210
        /// </summary>
        public string Common_frmUserThread_Body_10_0_frmUserThread = "User Thread"; //fmUserThread
        /// <summary>
        /// The group box text equals the form caption 'User Thread' above and also matches
        /// Common_frmThreadList..._btnUserThread. Each is its own field, so all three must be
        /// edited separately to change the wording everywhere.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_groupBox_UserThread = "User Thread";
        public string Common_frmUserThread_Body_10_0_btnDeleteUser = "Delete User Thread";
        public string Common_frmUserThread_Body_10_0_btnNewUser = "New User Thread";
        /// <summary>
        /// This label ends in a full-width colon, like the ThreadList Brand List label, and unlike
        /// the NewUserThread label with its ASCII ' :'.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_label_UserThreadList = "User Thread List：";

        /// <summary>
        /// The three colour buttons are separate from the btnNewUser and btnDeleteUser thread
        /// buttons above, although the texts differ only in 'Color' versus 'User Thread'.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_btnDeleteColor = "Delete Color";
        public string Common_frmUserThread_Body_10_0_btnEditColor = "Edit Color";
        public string Common_frmUserThread_Body_10_0_btnNewColor = "New Color";

        /// <summary>
        /// A Tooltip_ segment inside the control part of the name marks tooltip texts. The trailing
        /// comment on each of these lines gives a name with a 'ut' prefix that the field name
        /// itself drops.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_Tooltip_btnOrderForward = "Move to Forward"; //utbtnOrderForward
        public string Common_frmUserThread_Body_10_0_Tooltip_btnOrderBackward = "Move to Backward"; //utbtnOrderBackward
        /// <summary>
        /// The tooltip text 'Copy Thread' does not echo the btnImport part of the field name. Match
        /// tooltip to control by field name, not by wording.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_Tooltip_btnImport = "Copy Thread"; //utbtnImport

        public string Common_frmUserThread_Body_10_0_groupBox_BrandThread = "Brand Thread";
        /// <summary>
        /// The value has two spaces between 'Brand' and 'List' and ends in a full-width colon. The
        /// ThreadList Brand List label has one space, so the two strings are not equal when
        /// compared.
        /// </summary>
        public string Common_frmUserThread_Body_10_0_label_BrandList = "Brand  List：";
        #endregion

        #region 1211 Common/MAIN
        /// <summary>
        /// 1211
        /// </summary>
        public string Common_MAIN_Body_11_0_Msg_FabricNoExist = "The fabric type data file is not exist !";
        /// <summary>
        /// Messages in this region put a space before the closing '!' or '?', and that space is
        /// part of each value. All of them use the 11_0 pair.
        /// </summary>
        public string Common_MAIN_Body_11_0_Msg_FileVerErr = "File version incorrent !";
        public string Common_MAIN_Body_11_0_Msg_NoFabricData = "Please select a Fabric Data !";
        public string Common_MAIN_Body_11_0_Msg_NoAvaliableFabric = "Please select an avaliable Fabric Data !";
        public string Common_MAIN_Body_11_0_Msg_NoColorName = "Please enter the Color Name !";
        public string Common_MAIN_Body_11_0_Msg_NoThreadName = "Please enter the Thread Name !";
        /// <summary>
        /// The text carries the letters CPF in parentheses exactly as written. The field name
        /// repeats them as CPFMissing.
        /// </summary>
        public string Common_MAIN_Body_11_0_Msg_CPFMissing = "The color palettes directory (CPF) is not exist !";
        public string Common_MAIN_Body_11_0_Msg_NoColorNum = "Please input the Color No !";
        /// <summary>
        /// The two delete prompts are phrased as questions ending in ' ?'. They differ only in the
        /// words 'color' and 'thread'.
        /// </summary>
        public string Common_MAIN_Body_11_0_Msg_DelColorData = "Do you really want to delete the color data ?";
        public string Common_MAIN_Body_11_0_Msg_DelThreadData = "Do you really want to delete the thread data ?";
        public string Common_MAIN_Body_11_0_Msg_FileNotExist = "The file is not exist !";
        /// <summary>
        /// UpdateApp is the only prompt in this region about the application itself. It also ends
        /// in ' ?'.
        /// </summary>
        public string Common_MAIN_Body_11_0_Msg_UpdateApp = "Do you want to update application ?";
        #endregion

        #region 1212 Common/MAIN frmColorsControl -- DataGridView
        /// <summary>
        /// 1212
        /// </summary>
        public string Common_MAIN_DGV_12_0_Column_ColorIdx = "Index";
        /// <summary>
        /// These are column header texts. DGV replaces Body in the name, and 12_0 ties them to this
        /// region. ColorName shows 'Thread Name', and ColorNo shows 'No.' with a period, which is a
        /// different string from the 'No :' label in ThreadList.
        /// </summary>
        public string Common_MAIN_DGV_12_0_Column_ColorValue = "Color";
        public string Common_MAIN_DGV_12_0_Column_ColorName = "Thread Name";
        /// <summary>
        /// BrandName shows 'Brand Name' without a colon, unlike the 'Brand Name :' label in the
        /// NewColor form. Each header is a separate field.
        /// </summary>
        public string Common_MAIN_DGV_12_0_Column_BrandName = "Brand Name";
        public string Common_MAIN_DGV_12_0_Column_ColorNo = "No.";
        /// <summary>
        /// StitchBlock and Stitches are the last two headers in this group. 'Stitch Block' also
        /// appears as the group box text of SetStitchThread, in a different field.
        /// </summary>
        public string Common_MAIN_DGV_12_0_Column_StitchBlock = "Stitch Block";
        public string Common_MAIN_DGV_12_0_Column_Stitches = "Stitches";
        #endregion

        #region 1213 Common\MAIN Fabric
        /// <summary>
        /// 1213  Distinguish according to the position below Common\FabricData
        /// </summary>
        public string Common_MAIN_Fabric_13_0_Fabric_Heavy = "Heavy";
        /// <summary>
        /// Blank lines split the fabric names into three runs, each led by a weight word. Heavy is
        /// followed by ten fabrics, Light by five and Normal by six, and Empty closes the list. The
        /// order of the fields and the blank lines is the only grouping the shown code gives.
        /// </summary>
        public string Common_MAIN_Fabric_13_0_Fabric_TerryToweling = "Terry Toweling";
        public string Common_MAIN_Fabric_13_0_Fabric_Tweed = "Tweed";
        public string Common_MAIN_Fabric_13_0_Fabric_LoopFabric = "Loop fabric";
        public string Common_MAIN_Fabric_13_0_Fabric_QuiltedFabric = "Quilted fabric";
        public string Common_MAIN_Fabric_13_0_Fabric_Oxford = "Oxford";
        public string Common_MAIN_Fabric_13_0_Fabric_Corduroy = "Corduroy";
        public string Common_MAIN_Fabric_13_0_Fabric_Denim = "Denim";
        public string Common_MAIN_Fabric_13_0_Fabric_Fleece = "Fleece";
        public string Common_MAIN_Fabric_13_0_Fabric_Velvet = "Velvet";
        public string Common_MAIN_Fabric_13_0_Fabric_Suede = "Suede";

        /// <summary>
        /// 'Light' begins the second run, which holds five names from Chiffon to Light cotton.
        /// </summary>
        public string Common_MAIN_Fabric_13_0_Fabric_Light = "Light";
        public string Common_MAIN_Fabric_13_0_Fabric_Chiffon = "Chiffon";
        public string Common_MAIN_Fabric_13_0_Fabric_CrepeFabric = "Crepe fabric";
        public string Common_MAIN_Fabric_13_0_Fabric_Crinkle = "Crinkle";
        public string Common_MAIN_Fabric_13_0_Fabric_MicroFiber = "Micro fiber";
        public string Common_MAIN_Fabric_13_0_Fabric_Lightcotton = "Light cotton";

        /// <summary>
        /// 'Normal' begins the third run, which holds six names from Standard Normal Jersey to
        /// Silk. Four of those names repeat the word Normal inside the fabric text.
        /// </summary>
        public string Common_MAIN_Fabric_13_0_Fabric_Normal = "Normal";
        public string Common_MAIN_Fabric_13_0_Fabric_StandardNormalJersey = "Standard Normal Jersey";
        public string Common_MAIN_Fabric_13_0_Fabric_NormalHandKnitted = "Normal Hand Knitted";
        public string Common_MAIN_Fabric_13_0_Fabric_StandardNormalNylon = "Standard Normal Nylon";
        public string Common_MAIN_Fabric_13_0_Fabric_StandardNormalCotton = "Standard Normal Cotton";
        public string Common_MAIN_Fabric_13_0_Fabric_StandardNormalLinen = "Standard Normal Linen";
        public string Common_MAIN_Fabric_13_0_Fabric_Silk = "Silk";
        /// <summary>
        /// Empty comes after Silk and is not preceded by a blank line, so it stays at the end of
        /// the Normal run in source order.
        /// </summary>
        public string Common_MAIN_Fabric_13_0_Fabric_Empty = "Empty";
        #endregion

        #region  1214 Common/MAIN Program Update
        /// <summary>
        /// 1214 For program update and upgrading
        /// </summary>
        public string Common_MAIN_UpdateChecker_14_0_frmUpdating = "Downloading";    //frmUpdating
        /// <summary>
        /// The three update strings share the UpdateChecker_14_0 segments. Unlike the Msg_ strings
        /// of region 1211, none of them ends in '!' or '?'.
        /// </summary>
        public string Common_MAIN_UpdateChecker_14_0_WaitingForUpdate = "Waiting for update";   //rtxtMessage
        /// <summary>
        /// The trailing comment ties this text to a completion event on frmUpdating, while the
        /// caption two lines above belongs to the same form.
        /// </summary>
        public string Common_MAIN_UpdateChecker_14_0_DownloadFinish = "Download Finish";   //frmUpdating OnCompleted Event
        #endregion
        #endregion

        #region ImageStitchery
        #region 211 ImageStitchery/frmParaSetting
        /// <summary>
        /// 211
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_MethodName_NoStitch = "No Stitch";
        /// <summary>
        /// The MethodName_ infix groups three method display names inside the 0_0 body segment. The
        /// rest of this region's fields are button captions and labels.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_MethodName_ComplexFillStitch = "Complex Fill Stitch";
        public string ImageStitchery_frmParaSetting_Body_0_0_MethodName_RunningStitch = "Running Stitch";
        //frmParaSetting UI
        public string ImageStitchery_frmParaSetting_Body_0_0_btnStitchPara_Apply = "Apply";
        /// <summary>
        /// Apply and Cancel here repeat the wording of the Common_FORM buttons but are separate
        /// fields. The btnStitchPara_ infix keeps their names from clashing.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_btnStitchPara_Cancel = "Cancel";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_RegionType = "Region";
        /// <summary>
        /// Five labels carry a Satin_ infix in their names (Angle, Run Pitch, Gauge, Offset,
        /// Compensation), and none of their texts includes the word Satin.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Satin_Angle = "Angle";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Satin_RunPitch = "Run Pitch";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Satin_Gauge = "Gauge";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Satin_Offset = "Offset";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Satin_Compensation = "Compensation";
        /// <summary>
        /// 'Underlay' also appears as WorkArea_frmSetStitch..._chkUnderlay_Zigzag. The two check
        /// boxes have different name suffixes and separate values.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_chkUnderlay_Satin = "Underlay";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_OutlineType = "Outline";
        /// <summary>
        /// The text 'Run Pitch' repeats label_Satin_RunPitch. The Outline_ infix makes this the
        /// outline copy, and it can be edited on its own.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Outline_RunPitch = "Run Pitch";
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Outline_RunTimes = "Run Times";
        /// <summary>
        /// 'times' is lower case, while the Run Times label just above is title case. Only the case
        /// differs in the shared word.
        /// </summary>
        public string ImageStitchery_frmParaSetting_Body_0_0_label_Times = "times";
        #endregion

        #region 212 ImageStitchery/PicStitchMain
        /// <summary>
        /// 212
        /// </summary>
        public string ImageStitchery_PicStitchMain_tsMain_1_0_toolBtn_ZoomOriginal = "Zoom Original";
        /// <summary>
        /// Toolbar strings in this region use tsMain_1_0, the form body uses Body_1_1, and the
        /// messages use Body_2_0. One region therefore spans three number pairs.
        /// </summary>
        public string ImageStitchery_PicStitchMain_tsMain_1_0_toolBtn_ZoomIn = "Zoom In";
        public string ImageStitchery_PicStitchMain_tsMain_1_0_toolBtn_ZoomOut = "Zoom Out";
        /// <summary>
        /// The name part btnRecover holds the text 'Revert'. The field name and the visible wording
        /// differ.
        /// </summary>
        public string ImageStitchery_PicStitchMain_tsMain_1_0_toolBtn_btnRecover = "Revert";
        public string ImageStitchery_PicStitchMain_tsMain_1_0_btnStitchSet = "Sew Setting"; //tsMain.Items["btnStitchSet"]
        /// <summary>
        /// btnStitchPath and btnBCAdd both hold 'Layout', and btnReturn holds 'Finish'. Each field
        /// is changed separately even where the texts match.
        /// </summary>
        public string ImageStitchery_PicStitchMain_tsMain_1_0_btnStitchPath = "Layout";
        public string ImageStitchery_PicStitchMain_tsMain_1_0_btnReturn = "Finish";
        public string ImageStitchery_PicStitchMain_tsMain_1_0_btnBCAdd = "Layout";

        /// <summary>
        /// The caption field is named after the form (..._PicStitchMain) like the other caption
        /// fields. It uses segment 1_1 rather than x_0.
        /// </summary>
        public string ImageStitchery_PicStitchMain_Body_1_1_PicStitchMain = "Build Stitch";

        /// <summary>
        /// These two labels show 'Region' and 'Outline'. The second name contains labelbtn, which
        /// is kept as it stands.
        /// </summary>
        public string ImageStitchery_PicStitchMain_Body_1_1_labelRegionPara = "Region";
        public string ImageStitchery_PicStitchMain_Body_1_1_labelbtnOutlinePara = "Outline";

        /// <summary>
        /// Region and outline tooltips come in four matching pairs: select, select all, delete
        /// settings and delete all settings. Changing the wording of one pair leaves the other pair
        /// unchanged.
        /// </summary>
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnRegionSelect = "Select region"; //btnRegionSelect
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnRegionSelectAll = "Select all regions"; //btnRegionSelectAll
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnRegionClear = "Delete region sew settings"; //btnRegionClear
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnRegionClearAll = "Delete all regions sew settings"; //btnRegionClearAll
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnOLSelect = "Select outline"; //btnOLSelect
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnOLSelectAll = "Select all outlines"; //btnOLSelectAll
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnOLClear = "Delete outline sew settings"; //btnOLClear
        public string ImageStitchery_PicStitchMain_Body_1_1_Tooltip_btnOLClearAll = "Delete all outlines sew settings"; //btnOLClearAll

        /// <summary>
        /// The two exit prompts differ only in 'canceled' versus 'finished'. Both end in ' ?'.
        /// </summary>
        public string ImageStitchery_PicStitchMain_Body_2_0_Msg_CancelAndExit = "Function canceled, will you want to return to main window ?";
        public string ImageStitchery_PicStitchMain_Body_2_0_Msg_FinishAndExit = "Function finished, will you want to return to main window ?";
        /// <summary>
        /// The two error texts end in ' !', following the spaced-punctuation style of the Common
        /// messages.
        /// </summary>
        public string ImageStitchery_PicStitchMain_Body_2_0_Msg_NoStitchToApply = "No stitch method apply !";
        public string ImageStitchery_PicStitchMain_Body_2_0_Msg_NoStitchGenerated = "No stitch point be generated !";
        #endregion

        #region 213 ImageStitchery/SewSetting
        /// <summary>
        /// 213
        /// </summary>
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_SelNoTool = "Please select region or outline tool first !";
        /// <summary>
        /// Field names in this region use StitchUnit, not the SewSetting shown in the region label,
        /// with 3_0 as their numbers. Search for StitchUnit to find them.
        /// </summary>
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_SelOutlineWithOrder = "Please select outlines with order !";
        /// <summary>
        /// The four clear prompts cover one region, all regions, one outline and all outlines.
        /// These are the same four cases as the delete tooltips in PicStitchMain, but they are
        /// separate fields.
        /// </summary>
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_ClearRegion = "Clear Region Stitch Parameter ?";
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_ClearAllRegions = "Clear All Regions Stitch Parameter ?";
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_ClearOutline = "Clear Outline Stitch Parameter ?";
        public string ImageStitchery_StitchUnit_Body_3_0_Msg_ClearAllOutlines = "Clear All Outlines Stitch Parameter ?";
        #endregion
        #endregion

        #region 31 WorkArea
        #region 311 WorkArea/frmApplique
        /// <summary>
        /// 311
        /// </summary>
        public string WorkArea_frmApplique_Body_0_0_frmApplique = "Applique Assistant"; //fmApplique

        /// <summary>
        /// chkMaterial and chkBind are check-box texts. chkBind shows 'Tack down', so its name and
        /// its text differ.
        /// </summary>
        public string WorkArea_frmApplique_Body_0_0_chkMaterial = "Material";
        public string WorkArea_frmApplique_Body_0_0_groupBox_Position = "Position";
        public string WorkArea_frmApplique_Body_0_0_chkBind = "Tack down";
        public string WorkArea_frmApplique_Body_0_0_groupBox_Covering = "Covering";
        /// <summary>
        /// Width and Gauge end in full-width colons. The same 'Gauge：' text appears again as
        /// several separate fields in frmSetStitch.
        /// </summary>
        public string WorkArea_frmApplique_Body_0_0_label_Width = "Width：";
        public string WorkArea_frmApplique_Body_0_0_label_Gauge = "Gauge：";
        #endregion

        #region 312 WorkArea/ChangeImageColors
        /// <summary>
        /// 312
        /// </summary>
        public string WorkArea_frmChangeImageColors_Body_1_0_frmChangeImageColors = "Change Colors"; //fmChangeImageColors
        /// <summary>
        /// The only other text in this form besides the caption is the 'Change' button.
        /// </summary>
        public string WorkArea_frmChangeImageColors_Body_1_0_btnChange = "Change";
        #endregion

        #region 313 WorkArea/ExportImage
        /// <summary>
        /// 313
        /// </summary>
        public string WorkArea_frmExportImage_Body_2_0_frmExportImage = "Export Image"; //fmExportImage
        /// <summary>
        /// The two radio texts choose between selected objects and all visible objects. btnSave
        /// reuses the plain word 'Save', which also appears as a separate menu field.
        /// </summary>
        public string WorkArea_frmExportImage_Body_2_0_radSelectedObjs = "Selected Objects Only";
        public string WorkArea_frmExportImage_Body_2_0_radAllObjs = "All Visible Objects";
        public string WorkArea_frmExportImage_Body_2_0_btnSave = "Save";
        #endregion

        #region 314 WorkArea/ImageEditor
        /// <summary>
        /// This region has no summary block, so no doc comment attaches to its first field. Its
        /// fields use 3_0.
        /// </summary>
        public string WorkArea_frmImageEditor_Body_3_0_frmImageEditor = "Edit Image";
        public string WorkArea_frmImageEditor_Body_3_0_label_Transparence = "Transparence :";
        public string WorkArea_frmImageEditor_Body_3_0_label_Brightness = "Brightness :";
        public string WorkArea_frmImageEditor_Body_3_0_label_Contrast = "Contrast :";

        /// <summary>
        /// The three radio texts are 'Original', 'Gray' and 'B/W'. The slash is part of the last
        /// value.
        /// </summary>
        public string WorkArea_frmImageEditor_Body_3_0_radOriginal = "Original";
        public string WorkArea_frmImageEditor_Body_3_0_radGray = "Gray";
        public string WorkArea_frmImageEditor_Body_3_0_radBlackWhite = "B/W";

        public string WorkArea_frmImageEditor_Body_3_0_groupBox_ReduceColors = "Reduce Colors";
        /// <summary>
        /// 'Colors : ' ends with a space after the colon. That trailing space is part of the value.
        /// </summary>
        public string WorkArea_frmImageEditor_Body_3_0_label_Colors = "Colors : ";
        /// <summary>
        /// 'Reduce  to ' holds two spaces between the words and one trailing space. All of this
        /// whitespace is kept when the string is used.
        /// </summary>
        public string WorkArea_frmImageEditor_Body_3_0_label_ReduceNum = "Reduce  to ";
        public string WorkArea_frmImageEditor_Body_3_0_btnReduce = "Reduce";
        public string WorkArea_frmImageEditor_Body_3_0_btnChangeColor = "Change Color";
        #endregion

        #region 315 WorkArea/frmLibrary
        /// <summary>
        /// 315
        /// </summary>
        public string WorkArea_frmLibrary_Body_4_0_frmLibrary = "Import"; //fmLibrary
        /// <summary>
        /// The two tab page texts share the 4_0 pair with the form caption 'Import' above.
        /// </summary>
        public string WorkArea_frmLibrary_Body_4_0_tabPage_Stitches = "Stitches";
        public string WorkArea_frmLibrary_Body_4_0_tabPage_Shapes = "Shapes";

        /// <summary>
        /// ConfrimStitch and ConfrimShape are two separate fields that both hold 'OK'. Their names
        /// are used as they stand.
        /// </summary>
        public string WorkArea_frmLibrary_Body_4_0_btn_FromFile = "From File";
        public string WorkArea_frmLibrary_Body_4_0_btn_ConfrimStitch = "OK";
        public string WorkArea_frmLibrary_Body_4_0_btn_ConfrimShape = "OK";
        #endregion

        #region 316 WorkArea/LoadImage
        /// <summary>
        /// 316
        /// </summary>
        public string WorkArea_frmLoadImage_Body_5_0_frmLoadImage = "Load Image"; //fmLoadImage
        /// <summary>
        /// The two radio texts pick millimetre scaling or the original pixel size. lblResolution
        /// holds '(Resolution)', with the parentheses as part of the value.
        /// </summary>
        public string WorkArea_frmLoadImage_Body_5_0_radMM = "Scale to mm size";
        public string WorkArea_frmLoadImage_Body_5_0_radPixel = "Original pixel size";
        public string WorkArea_frmLoadImage_Body_5_0_lblResolution = "(Resolution)";
        /// <summary>
        /// The parentheses and the hyphen in 'Hi-Quality (more colors)' are part of the text. The
        /// next label ends in a full-width colon.
        /// </summary>
        public string WorkArea_frmLoadImage_Body_5_0_chkHiQuality = "Hi-Quality (more colors)";
        public string WorkArea_frmLoadImage_Body_5_0_label_ImgLoadType = "Image Loading Type：";
        #endregion

        #region 317 WorkArea/MarkPreview
        /// <summary>
        /// 317
        /// </summary>
        public string WorkArea_frmMarkPreview_Body_7_0_frmMarkPreview = "Preview"; //fmMarkPreview
        /// <summary>
        /// Toolbar entries here use 7_1 and a doubled frmMarkPreview segment in place of Body,
        /// while the caption uses Body_7_0. toolLabel_Space takes 7_0 even though it sits with the
        /// 7_1 toolbar fields.
        /// </summary>
        public string WorkArea_frmMarkPreview_frmMarkPreview_7_1_toolBtn_ZoomOriginal = "Zoom Original";
        public string WorkArea_frmMarkPreview_frmMarkPreview_7_1_toolBtn_ZoomIn = "Zoom In";
        public string WorkArea_frmMarkPreview_frmMarkPreview_7_1_toolBtn_ZoomOut = "Zoom Out";
        public string WorkArea_frmMarkPreview_frmMarkPreview_7_1_toolCbo_Zoom = "Zoom Scale";
        /// <summary>
        /// 'Space (mm)：' puts the unit in parentheses and ends in a full-width colon.
        /// </summary>
        public string WorkArea_frmMarkPreview_frmMarkPreview_7_0_toolLabel_Space = "Space (mm)：";
        #endregion

        #region 318 WorkArea/MotifPreview
        /// <summary>
        /// 318
        /// </summary>
        public string WorkArea_frmMotifPreview_Body_8_0_frmMotifPreview = "Preview"; //fmMotifPreview
        /// <summary>
        /// This form follows the MarkPreview layout with 8 in place of 7. It adds one extra label,
        /// toolLabel_Number, also in 8_0.
        /// </summary>
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_1_toolBtn_ZoomOriginal = "Zoom Original";
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_1_toolBtn_ZoomIn = "Zoom In";
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_1_toolBtn_ZoomOut = "Zoom Out";
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_1_toolCbo_Zoom = "Zoom Scale";
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_0_toolLabel_Space = "Space (mm)：";
        public string WorkArea_frmMotifPreview_frmMotifPreview_8_0_toolLabel_Number = "Number：";
        #endregion

        #region 319 WorkArea/Options
        /// <summary>
        /// 319
        /// </summary>
        public string WorkArea_frmOptions_Body_10_0_frmOptions = "Options"; //fmOptions
        /// <summary>
        /// The tab text 'General' and the group box text 'Language' carry no colon. The label below
        /// ends in ':' with no space before it, which is a third colon style next to ' :' and '：'.
        /// </summary>
        public string WorkArea_frmOptions_Body_10_0_tabPage_General = "General";
        public string WorkArea_frmOptions_Body_10_0_groupBox_Language = "Language";
        public string WorkArea_frmOptions_Body_10_0_label_Language = "Language:";
        #endregion

        #region 3110 WorkArea/PreviewAll
        /// <summary>
        /// 3110
        /// </summary>
        public string WorkArea_frmPreviewAll_Body_11_0_frmPreviewAll = "Preview All"; //fmPreviewAll
        /// <summary>
        /// Of the three tooltips, two belong to buttons and the third to panel_Transparent. As the
        /// field names show, tooltip texts here are not limited to buttons.
        /// </summary>
        public string WorkArea_frmPreviewAll_Body_11_0_Tooltip_btnSelectAll = "Select All"; //btnSelectAll
        public string WorkArea_frmPreviewAll_Body_11_0_Tooltip_btnRefresh = "Refresh"; //btnRefresh
        public string WorkArea_frmPreviewAll_Body_11_0_Tooltip_panel_Transparent = "Transparent"; //panel_Transparent
        #endregion

        #region 3111 WorkArea/Rotation
        /// <summary>
        /// 3111
        /// </summary>
        public string WorkArea_frmRotation_Body_12_0_frmRotation = "Rotate"; //fmRotation
        /// <summary>
        /// 'Rotation :' matches the text of fields in frmSetProperty and frmSetStitchMark. Each
        /// copy is edited on its own.
        /// </summary>
        public string WorkArea_frmRotation_Body_12_0_label_Rotation = "Rotation :";
        #endregion

        #region 3112 WorkArea/SetProperty
        /// <summary>
        /// 3112
        /// </summary>
        public string WorkArea_frmSetProperty_Body_13_0_frmSetProperty = "Set Property"; //fmSetProperty
        /// <summary>
        /// Fill Color and Line Color use the ' :' style. The Degree label below is the lower-case
        /// singular 'degree' with no colon.
        /// </summary>
        public string WorkArea_frmSetProperty_Body_13_0_label_FillColor = "Fill Color :";
        public string WorkArea_frmSetProperty_Body_13_0_label_LineColor = "Line Color :";
        public string WorkArea_frmSetProperty_Body_13_0_label_Rotation = "Rotation :";
        public string WorkArea_frmSetProperty_Body_13_0_label_Degree = "degree";
        #endregion

        #region 3113 WorkArea/SetSize
        /// <summary>
        /// 3113
        /// </summary>
        public string WorkArea_frmSetSize_Body_14_0_frmSetSize = "Set Size"; //fmSetSize
        /// <summary>
        /// Width and Height carry no colon, while the check box and the Default button complete
        /// this form's four texts.
        /// </summary>
        public string WorkArea_frmSetSize_Body_14_0_label_Width = "Width";
        public string WorkArea_frmSetSize_Body_14_0_label_Height = "Height";
        public string WorkArea_frmSetSize_Body_14_0_checkBox_MaintainRatio = "Maintain aspect ratio";
        public string WorkArea_frmSetSize_Body_14_0_btnDefault = "Default";
        #endregion

        #region 3114 WorkArea/frmSetStitch
        /// <summary>
        /// 3114
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_frmSetStitch = "Set Stitch"; //fmSetStitch
        /// <summary>
        /// chkRegion and lblRegion both hold 'Region'. This form uses the 16_0 pair.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_chkRegion = "Region";
        public string WorkArea_frmSetStitch_Body_16_0_lblRegion = "Region";
        public string WorkArea_frmSetStitch_Body_16_0_label_RegionThreadColor = "Thread Color：";
        /// <summary>
        /// 'Type' has no colon, while most other labels of this form end in the full-width '：'. The
        /// same holds for label_OutlineStitchType.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_label_RegionStitchType = "Type";
        public string WorkArea_frmSetStitch_Body_16_0_label_RegionGauge = "Gauge：";
        public string WorkArea_frmSetStitch_Body_16_0_label_RegionLength = "Length：";
        public string WorkArea_frmSetStitch_Body_16_0_chkLongStitch = "Long Stitch";
        /// <summary>
        /// The outline group begins here. Its thread colour label repeats the region label text
        /// 'Thread Color：' as a separate field.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_chkOutline = "Outline";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineThreadColor = "Thread Color：";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineStitch = "Stitch：";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineGauge = "Gauge：";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineWidth = "Width：";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineStitchType = "Type";
        /// <summary>
        /// 'Underlay' repeats the ImageStitchery chkUnderlay_Satin text, but this is the Zigzag
        /// field of this form.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_chkUnderlay_Zigzag = "Underlay";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineLength = "Length：";
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineTimes = "Times：";
        /// <summary>
        /// label_OutlineGauge2 holds the same 'Gauge：' as label_OutlineGauge above. Both are
        /// separate fields, and the 2 suffix keeps their names apart.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_label_OutlineGauge2 = "Gauge：";
        public string WorkArea_frmSetStitch_Body_16_0_chkStitchPath = "Stitch Path";
        /// <summary>
        /// The feather part has one heading plus a length label and a side check box for each of
        /// sides 1 and 2. The side texts end in a full-width colon after the digit.
        /// </summary>
        public string WorkArea_frmSetStitch_Body_16_0_lblFeather = "Feather";
        public string WorkArea_frmSetStitch_Body_16_0_label_FeatherLength1 = "Length：";
        public string WorkArea_frmSetStitch_Body_16_0_chkFeatherSide1 = "Side 1：";
        public string WorkArea_frmSetStitch_Body_16_0_label_FeatherLength2 = "Length：";
        public string WorkArea_frmSetStitch_Body_16_0_chkFeatherSide2 = "Side 2：";
        #endregion

        #region 3115 WorkArea/SetStitchMark
        /// <summary>
        /// 3115
        /// </summary>
        public string WorkArea_frmSetStitchMark_Body_17_0_frmSetStitchMark = "Set Stitch Mark"; //fmSetStitchMark
        /// <summary>
        /// 'Rotation :' appears twice in this form, as label_Rotation and label_MarkRotation, both
        /// in the 17_0 pair.
        /// </summary>
        public string WorkArea_frmSetStitchMark_Body_17_0_label_Length = "Length :";
        public string WorkArea_frmSetStitchMark_Body_17_0_label_Rotation = "Rotation :";

        public string WorkArea_frmSetStitchMark_Body_17_0_GroupBox_MarkProperty = "Mark Property";
        public string WorkArea_frmSetStitchMark_Body_17_0_label_MarkRotation = "Rotation :";
        /// <summary>
        /// 'Mark Count :' keeps the ASCII ' :' style. 'Preview' below is a separate field from the
        /// preview form captions.
        /// </summary>
        public string WorkArea_frmSetStitchMark_Body_17_0_lblCount = "Mark Count :";
        public string WorkArea_frmSetStitchMark_Body_17_0_btnPreview = "Preview";
        #endregion

        #region 3116 WorkArea/SetStitchOrder
        /// <summary>
        /// 3116
        /// </summary>
        public string WorkArea_frmSetStitchOrder_Body_19_0_frmSetStitchOrder = "Set Stitches Order"; //fmSetStitchOrder
        /// <summary>
        /// 'Re-Group' includes a hyphen. The check box text below is 'Zoom Size'.
        /// </summary>
        public string WorkArea_frmSetStitchOrder_Body_19_0_btnReGroup = "Re-Group";
        public string WorkArea_frmSetStitchOrder_Body_19_0_checkBox_ZoomSize = "Zoom Size";
        #endregion

        #region 3117 WorkArea/SetStitchThread
        /// <summary>
        /// 3117
        /// </summary>
        public string WorkArea_frmSetStitchThread_Body_20_0_frmSetStitchThread = "Set Stitches Thread"; //fmSetStitchThread
        /// <summary>
        /// The group box reads 'Stitch Block', the same as the 1212 column header, and the button
        /// reads 'Set Thread', the same as the EZDesign menu and toolbar items. All of them are
        /// separate fields.
        /// </summary>
        public string WorkArea_frmSetStitchThread_Body_20_0_GroupBox_StitchBlock = "Stitch Block";
        public string WorkArea_frmSetStitchThread_Body_20_0_btnSetThread = "Set Thread";
        #endregion

        #region 3118 WorkArea/ShapeEditor
        /// <summary>
        /// 3118
        /// </summary>
        public string WorkArea_frmShapeEditor_Body_21_0_frmShapeEditor = "Combine Shapes"; //fmShapeEditor
        /// <summary>
        /// btnDelete shows 'Remove', so the name and the text differ.
        /// </summary>
        public string WorkArea_frmShapeEditor_Body_21_0_btnAdd = "Add";
        public string WorkArea_frmShapeEditor_Body_21_0_btnDelete = "Remove";
        /// <summary>
        /// The text holds three spaces before the parenthesis, a full-width colon after 'Union',
        /// and single quotes around A. Single quotes need no escaping inside a C# double-quoted
        /// string.
        /// </summary>
        public string WorkArea_frmShapeEditor_Body_21_0_label_SelClosedArea = "Select the closed area.   (Union：Ctrl + 'A')";
        public string WorkArea_frmShapeEditor_Body_21_0_chkNewObject = "Applied to new objects";
        #endregion

        #region 3119 WorkArea/TextManager
        /// <summary>
        /// 3119
        /// </summary>
        public string WorkArea_frmTextManager_Body_22_0_frmTextManager = "Text Manager"; //fmTextManager
        /// <summary>
        /// The four labels of the normal-text area end in full-width colons.
        /// </summary>
        public string WorkArea_frmTextManager_Body_22_0_label_NormalText = "Text：";
        public string WorkArea_frmTextManager_Body_22_0_label_NormalFont = "Font：";
        public string WorkArea_frmTextManager_Body_22_0_label_NormalSize = "Size：";
        public string WorkArea_frmTextManager_Body_22_0_label_NormalChars = "Select Character：";

        public string WorkArea_frmTextManager_Body_22_0_tabPage_EditText = "Edit Text";
        /// <summary>
        /// 'Unicode (Hex)：' keeps the parentheses and the full-width colon.
        /// </summary>
        public string WorkArea_frmTextManager_Body_22_0_label_Unicode = "Unicode (Hex)：";

        /// <summary>
        /// This tab text and the labels that follow belong to the text-property page. The labels
        /// end in '：', while the two group box texts have no colon.
        /// </summary>
        public string WorkArea_frmTextManager_Body_22_0_tabPage_TextProperty = "Set Text Property";
        public string WorkArea_frmTextManager_Body_22_0_label_Rotate = "Rotation：";
        public string WorkArea_frmTextManager_Body_22_0_label_Space = "Widen Spacing：";
        public string WorkArea_frmTextManager_Body_22_0_label_Alignment = "Alignment：";
        public string WorkArea_frmTextManager_Body_22_0_GroupBox_AlignPathType = "Align Path Type";

        /// <summary>
        /// The H and V type labels end in '：'. The two check boxes that follow carry no colon.
        /// </summary>
        public string WorkArea_frmTextManager_Body_22_0_label_HType = "H Type：";
        public string WorkArea_frmTextManager_Body_22_0_label_VType = "V Type：";
        public string WorkArea_frmTextManager_Body_22_0_chkOtherSide = "Other Side";
        public string WorkArea_frmTextManager_Body_22_0_chkFixedLetter = "Fixed character direction";
        public string WorkArea_frmTextManager_Body_22_0_GroupBox_AlignType = "Align Type";
        #endregion

        #region 3120 WorkArea/frmAbout
        /// <summary>
        /// 3120
        /// </summary>
        public string WorkArea_frmAbout_Body_23_0_frmAbout = "About"; //frmAbout
        #endregion

        #region WorkArea EnhancedPrintPreviewDidlog
        /// <summary>
        /// 3211
        /// </summary>
        // Whole UI
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_EnhancedPrintPreviewDialog = "Print Preview";

        // Tool Strip 1
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_Print = "Print";
        /// <summary>
        /// The first and third toolbars use the 24_1 pair, while the second toolbar uses 24_0. The
        /// number pair therefore does not follow the order of the toolbars.
        /// </summary>
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_PrinterSettings = "Printer Settings";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_PageSettings = "Page Settings";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_ZoomAuto = "Auto";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolCombo_Zoom = "Zoom";
        /// <summary>
        /// DownPages shows 'Pages to show'. The name and the text are unrelated words.
        /// </summary>
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_DownPages = "Pages to show";
        // Tool Strip2
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_toolBtn_PageOne = "One Page";
        /// <summary>
        /// The page-count buttons take the 24_0 pair, which the form caption also uses.
        /// </summary>
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_toolBtn_PageTwo = "Two Page";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_toolBtn_PageFour = "Four Page";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_toolBtn_PageSix = "Size Page";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_0_toolBtn_PageEight = "Eight Page";
        // Tool Strip 3
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolText_CurrentPage = "Current Page";
        /// <summary>
        /// 'Previous Page' and 'Next Page' here are longer than the Common 'Previous' and 'Next'
        /// buttons and are separate fields.
        /// </summary>
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_Prev = "Previous Page";
        public string WorkArea_EnhancedPrintPreviewDialog_Body_24_1_toolBtn_Next = "Next Page";
        #endregion

        #region 31 WorkArea/MAIN
        /// <summary>
        /// 3131
        /// </summary>
        //Strings using in IO method.
        public string WorkArea_MAIN_IOForms_0_0_Title_OpenSed = "Open sed";
        /// <summary>
        /// The dialog title fields use IOForms_0_0, while the work-area messages below use
        /// Body_1_0.
        /// </summary>
        public string WorkArea_MAIN_IOForms_0_0_Title_SaveFile = "Save File";
        public string WorkArea_MAIN_IOForms_0_0_Title_ImportFile = "Import File";
        public string WorkArea_MAIN_IOForms_0_0_Title_ExportImage = "Export Image";
        /// <summary>
        /// 'Save ZHS File' matches EZDesign_MAIN_toolStrip1..._toolBtn_SaveZHS but is a different
        /// field.
        /// </summary>
        public string WorkArea_MAIN_IOForms_0_0_Title_SaveZHS = "Save ZHS File";

        //Strings using in work area
        public string WorkArea_MAIN_Body_1_0_Msg_FTDMissing = "The system fabric data file (.ftd) is missing !";
        public string WorkArea_MAIN_Body_1_0_Msg_PickColorOfRegion = "Please pick thread color of region !";
        public string WorkArea_MAIN_Body_1_0_Msg_PickColorOfOutline = "Please pick thread color of outline !";
        public string WorkArea_MAIN_Body_1_0_Msg_SelStitchBlock = "Please select a stitch block !";
        public string WorkArea_MAIN_Body_1_0_Msg_NoChar = "Please input character !";
        public string WorkArea_MAIN_Body_1_0_Msg_EmptyFile = "The file is empty !";
        public string WorkArea_MAIN_Body_1_0_Msg_NoStitchObjForSave = "There is no stitch object to save !";
        /// <summary>
        /// This message ends in '!!' and then asks a question ending in ' ?'. Both parts live in
        /// one string.
        /// </summary>
        public string WorkArea_MAIN_Body_1_0_Msg_OutOfRangAndSave = "Stitches are out of the hoop size !! Do you want to save the data anyway ?";
        /// <summary>
        /// These two questions end the group. Each is a single sentence ending in ' ?' or ' !'.
        /// </summary>
        public string WorkArea_MAIN_Body_1_0_Msg_SaveCurrentData = "Do you want to save current data ?";
        public string WorkArea_MAIN_Body_1_0_Msg_NoDesignToExport = "There is no Design Object to export !";
        #endregion
        #endregion

        #region EZDesign
        #region 411 EZDesign/MAIN
        /// <summary>
        /// menuStrip1
        /// </summary>
        #region Menu 411 EZDesign/MAIN
        // file menu
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_File = "File(&F)";
        /// <summary>
        /// The top-level menu caption 'File(&amp;F)' just above embeds an ampersand. When such text
        /// is used as Windows Forms menu text, '&amp;' marks the next letter as the access key and
        /// the ampersand itself is not drawn. Every top-level menu caption in this region follows
        /// that pattern.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_New = "New";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_Open = "Open";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_Save = "Save";
        /// <summary>
        /// 'Save As...' ends in three dots with no space before them, unlike 'Custom Color ...' and
        /// 'Grid ...', which put a space first.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_SaveAs = "Save As...";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_ExportImage = "Export Image...";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_PageSetup = "Page Setup...";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_PrintPreview = "Print Preview";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_Print = "Print...";
        public string EZDesign_MAIN_menuStrip1_0_0_MenuItem_Exit = "Exit";
        // edit menu
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Edit = "Edit(&E)";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Undo = "Undo";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Redo = "Redo";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Cut = "Cut";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Copy = "Copy";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Paste = "Paste";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Delete = "Delete";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_SelectAll = "Select All";
        /// <summary>
        /// GroupObject holds 'Group Objects', while Group and UnGroup hold 'Group' and 'Un-Group'.
        /// The PopupMenu 1 fields repeat these three texts.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_GroupObject = "Group Objects";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Group = "Group";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_UnGroup = "Un-Group";
        // order menu
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Order = "Order";
        /// <summary>
        /// MenuItem_Top and MenuItem_AlignTop both hold 'Top', and the same applies to Bottom. The
        /// Order_ and Align parts of the names keep them apart.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Top = "Top";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Bottom = "Bottom";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Front = "Front";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Back = "Back";
        // Align menu
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Align = "Align";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignLeft = "Left";
        /// <summary>
        /// AlignHCenter and AlignVCenter both hold 'Center'. The text alone does not tell the two
        /// directions apart.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignHCenter = "Center";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignRight = "Right";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignTop = "Top";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignVCenter = "Center";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_AlignBottom = "Bottom";
        /// <summary>
        /// These items sit under the align comment but cover points, flips, size and properties,
        /// still in the 1_0 pair.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_EditPoint = "Edit Points";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_FlipH = "Flip Horizontal";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_FlipV = "Flip Vertical";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_EditSize = "Edit Size";
        public string EZDesign_MAIN_menuStrip1_1_0_MenuItem_Property = "Property";
        // view menu
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_View = "View(&V)";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_PreviewAll = "Preview All";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_FullScreen = "FullScreen";
        // Zoom
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ZoomIn = "Zoom In";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ZoomOriginal = "Zoom Original";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ZoomOut = "Zoom Out";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ZoomObject = "Zoom Object";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ZoomHoop = "Zoom Hoop";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_Grid = "Grid ...";
        /// <summary>
        /// MenuItem_Ruler shows 'Measure', which is the same text as toolBtn_Ruler on the drawing
        /// toolbar.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_Ruler = "Measure";
        // Visible
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowAll = "Show All";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowSelected = "Show Selected";
        /// <summary>
        /// ShowStitchOnly shows 'Show Embroidery Only', and ShowStitch below shows 'Embroidery'.
        /// The names say Stitch while the texts say Embroidery.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowStitchOnly = "Show Embroidery Only";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_Show = "Show";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowStitch = "Embroidery";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowImage = "Image";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowHoop = "Hoop";
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_ShowAxis = "Axis";
        /// <summary>
        /// 'Fabric ...' has a space before the dots, like 'Grid ...'.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_2_0_MenuItem_SetFabricColor = "Fabric ...";
        // design menu
        public string EZDesign_MAIN_menuStrip1_3_0_MenuItem_Import = "Import(&I)";
        public string EZDesign_MAIN_menuStrip1_3_0_MenuItem_ImportImg = "Image File...";
        public string EZDesign_MAIN_menuStrip1_3_0_MenuItem_ImportFile = "Embroidery File...";

        //Design
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Design = "Design(&D)";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Text = "Text";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Draw = "Draw";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Line = "Line";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_PolyLine = "PolyLine";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Curve = "Curve";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_DrawGraphic = "Draw Graphic";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Rectangle = "Rectangle";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Ellipse = "Ellipse";
        /// <summary>
        /// The shape texts from Rectangle to Water also appear in the panelBox tooltips with 'Draw
        /// ' in front of them. Those are separate fields.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Octagon = "Octagon";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Triangle = "Triangle";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Star = "Star";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Heart = "Heart";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Rhombus = "Rhombus";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Shield1 = "Shield-1";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Shield2 = "Shield-2";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Pentagon = "Pentagon";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Dart = "Dart";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_Water = "Water";
        /// <summary>
        /// 'Combine Shapes...' matches the ShapeEditor caption 'Combine Shapes' but adds three
        /// dots.
        /// </summary>
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_EditShapes = "Combine Shapes...";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_BlockLine = "Draw Line Blocks";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_BlockCurve = "Draw Curve Blocks";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_EditImage = "Edit Image...";
        public string EZDesign_MAIN_menuStrip1_4_0_MenuItem_LockImage = "Lock Images";
        // stitches menu
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_Stitch = "Stitches(&S)";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_BuildStitch = "Build Stitch";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_RunStitches = "Run Stitches";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_SetThread = "Set Thread";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_SetOrder = "Set Order";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_StitchesPreview = "3D Preview";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_ShowNeedle = "Show Needle";
        public string EZDesign_MAIN_menuStrip1_5_0_MenuItem_UserThread = "User Thread";
        // tools menu
        public string EZDesign_MAIN_menuStrip1_6_0_MenuItem_Tools = "Tools(&T)";
        public string EZDesign_MAIN_menuStrip1_6_0_MenuItem_Info = "Information";
        public string EZDesign_MAIN_menuStrip1_6_0_MenuItem_Options = "Options";
        // help menu
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_Helps = "Help(&H)";
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_Manual = "Instruction Manual";
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_CheckUpdate = "Check Update";
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_Help = "Help";
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_Tutorials = "Tutorials";
        public string EZDesign_MAIN_menuStrip1_7_0_MenuItem_About = "About";
        #endregion

        /// <summary>
        /// toolStrip1
        /// </summary>
        #region Tool Bars
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_New = "New File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Open = "Open File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Save = "Save File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Print = "Print";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_PrintPreview = "Print Preview";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Import = "Import Embroidery File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_SaveZHS = "Save ZHS File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_ExportImage = "Export Image File";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Cut = "Cut";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Copy = "Copy";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Paste = "Paste";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Undo = "Undo";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Redo = "Redo";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Grid = "Grid On/Off";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_FabricColor = "Fabric";
        /// <summary>
        /// toolCbo_HoopSize holds the text for a combo box, not a button. The name prefix toolCbo
        /// marks such entries throughout these strips.
        /// </summary>
        public string EZDesign_MAIN_toolStrip1_8_1_toolCbo_HoopSize = "Hoop Size";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RotateHoop = "Rotate Hoop";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunStitches = "Run Stitches";
        /// <summary>
        /// RunAuto_Run and RunAuto_Pause are two separate fields under one RunAuto part of the
        /// name.
        /// </summary>
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunAuto_Run = "Run";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunAuto_Pause = "Pause";
        /// <summary>
        /// The six navigation texts run Start, Previous Block, Previous, Next, Next Block, End. The
        /// field names use First and Last for the two ends.
        /// </summary>
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunFirst = "Start";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunPreBlock = "Previous Block";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunPrevious = "Previous";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunNext = "Next";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunNextBlock = "Next Block";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_RunLast = "End";
        public string EZDesign_MAIN_toolStrip1_8_1_toolCbo_StepNum = "Step Number";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_ShowNeedle = "Show Needle";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_SetThread = "Set Thread";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_SetOrder = "Set Order";
        /// <summary>
        /// StitchesPreview shows 'Preview' and Stitches3DPreview shows '3D Preview'.
        /// </summary>
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_StitchesPreview = "Preview";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_Stitches3DPreview = "3D Preview";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_PreviewAll = "Preview All";
        public string EZDesign_MAIN_toolStrip1_8_1_toolBtn_FullScreen = "Full Screen";
        #endregion
        /// <summary>
        /// toolStrip2
        /// </summary>
        #region Draw Bars
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_ZoomOriginal = "Zoom Original";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_ZoomIn = "Zoom In";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_ZoomOut = "Zoom Out";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_ZoomObject = "Zoom Object";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_ZoomHoop = "Zoom Hoop";
        public string EZDesign_MAIN_toolStrip2_9_1_toolCbo_Zoom = "Zoom Scale";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_Ruler = "Measure";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_FillColor = "Fill Color";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_PenColor = "Pen Color";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_EditPoint = "Edit Points";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_FlipH = "Flip Horizontal";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_FlipV = "Flip Vertical";
        /// <summary>
        /// The suffixes 0, 1 and 2 on TextAlign match the horizontal, vertical and path texts in
        /// that order.
        /// </summary>
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_TextAlign0 = "Horizonal Text";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_TextAlign1 = "Vertical Text";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_TextAlign2 = "Text Align Path";
        /// <summary>
        /// The toolBtn_BulidStitch name is used as it stands. Its text, 'Build Stitch', matches the
        /// menu and popup build items.
        /// </summary>
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_BulidStitch = "Build Stitch";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_AddJumpStitch = "Create Jump Stitch";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_SetStartEnd = "Set Start/End";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_SetStitchMark = "Set Stitch Mark";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_StitchTailor = "Stitch Tailor";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_SetFeatherStitch = "Feather Stitch";
        public string EZDesign_MAIN_toolStrip2_9_1_toolBtn_PhotoStitch = "Photo Stitch";
        /// <summary>
        /// The two copy combos and the count combo use the toolCbo prefix, like the zoom scale
        /// combo above.
        /// </summary>
        public string EZDesign_MAIN_toolStrip2_9_1_toolCbo_VCopy = "Vertical Copy";
        public string EZDesign_MAIN_toolStrip2_9_1_toolCbo_HCopy = "Horizontal Copy";
        public string EZDesign_MAIN_toolStrip2_9_1_toolCbo_CopyNum = "Copy Count";
        #endregion

        #region Pop-Ups
        /// <summary>
        /// Popup menu texts restart their first number at 0, but the PopupMenu segment keeps them
        /// apart from the menuStrip1 fields that use the same numbers.
        /// </summary>
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_Cut = "Cut";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_Copy = "Copy";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_Paste = "Paste";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_AddPoint = "Add Point";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_DeletePoint = "Delete Point";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_ChangePointType = "Change Point Type";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_EditPoint = "Edit Point";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_ClosePath = "Close Path";
        public string EZDesign_MAIN_PopupMenu_0_0_PopupMenu_EditText = "Edit Text";
        // PopupMenu 1
        public string EZDesign_MAIN_PopupMenu_1_0_PopupMenu_GroupObject = "Group Objects";
        public string EZDesign_MAIN_PopupMenu_1_0_PopupMenu_Group = "Group";
        public string EZDesign_MAIN_PopupMenu_1_0_PopupMenu_UnGroup = "Un-Group";
        // PopupMenu 2
        public string EZDesign_MAIN_PopupMenu_2_0_PopupMenu_Order = "Order";
        public string EZDesign_MAIN_PopupMenu_2_0_PopupMenu_Order_Top = "Top";
        public string EZDesign_MAIN_PopupMenu_2_0_PopupMenu_Order_Bottom = "Bottom";
        public string EZDesign_MAIN_PopupMenu_2_0_PopupMenu_Order_Front = "Front";
        public string EZDesign_MAIN_PopupMenu_2_0_PopupMenu_Order_Back = "Back";
        // PopupMenu 3
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_Align = "Align";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignLeft = "Left";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignHCenter = "Center";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignRight = "Right";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignTop = "Top";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignVCenter = "Center";
        public string EZDesign_MAIN_PopupMenu_3_0_PopupMenu_AlignBottom = "Bottom";
        // PopupMenu 4
        public string EZDesign_MAIN_PopupMenu_4_0_PopupMenu_LockOrUnlock = "Lock/Unlock";
        public string EZDesign_MAIN_PopupMenu_4_0_PopupMenu_LockObjects = "Lock Objects";
        public string EZDesign_MAIN_PopupMenu_4_0_PopupMenu_UnlockAll = "Unlock All";
        public string EZDesign_MAIN_PopupMenu_4_0_PopupMenu_LockImage = "Lock Images";
        // PopupMenu 5
        public string EZDesign_MAIN_PopupMenu_5_0_PopupMenu_Property = "Property";
        public string EZDesign_MAIN_PopupMenu_5_0_PopupMenu_BuildStitch = "Build Stitch";
        #endregion

        #region panelBox Tooltips
        /// <summary>
        /// The panelBox tooltips use 6_0. btnPointer shows 'Select', and every shape tooltip begins
        /// with 'Draw '.
        /// </summary>
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnPointer = "Select";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnText = "Text";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnLine = "Draw Line";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnPolyline = "Draw Polyline";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnCurve = "Draw Curve";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnRectangle = "Draw Rectangle";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnEllipse = "Draw Ellipse";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnStar = "Draw Star";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnHeart = "Draw Heart";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnTriangle = "Draw Triangle";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnOctagon = "Draw Octagon";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnShield1 = "Draw Shield-1";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnShield2 = "Draw Shield-2";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnRhombus = "Draw Rhombus";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnPentagon = "Draw Pentagon";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnDart = "Draw Dart";
        public string EZDesign_MAIN_panelBox_6_0_Tooltip_btnWater = "Draw Water";
        #endregion

        /// <summary>
        /// Some messages in Form or Panel.
        /// </summary>
        #region Message
        public string EZDesign_MAIN_Body_7_0_MsgTip_Error = "Error";
        public string EZDesign_MAIN_Body_7_0_MsgTip_Question = "Question";
        public string EZDesign_MAIN_Body_7_0_MsgTip_Warning = "Warning";
        public string EZDesign_MAIN_Body_7_0_MsgTip_Information = "Information";
        /// <summary>
        /// DragOneFile has no closing punctuation, while the next two messages end in '!!' and '
        /// !'.
        /// </summary>
        public string EZDesign_MAIN_Body_7_0_Msg_DragOneFile = "Open one file only";
        public string EZDesign_MAIN_Body_7_0_Msg_NoSupportFormat = "The file format is not available !!";
        public string EZDesign_MAIN_Body_7_0_Msg_ReadFileErr = "The file is reading error !";

        public string EZDesign_MAIN_Body_7_0_Msg_FindNoFile = "Can't find manual file";
        /// <summary>
        /// MsgTip_NoNewVer sits among the Msg_ sentences but keeps the MsgTip_ prefix.
        /// </summary>
        public string EZDesign_MAIN_Body_7_0_MsgTip_NoNewVer = "No new version";
        public string EZDesign_MAIN_Body_7_0_Msg_LatestVer = "This is the latest version";
        public string EZDesign_MAIN_Body_7_0_Msg_ErrConnServer = "Connect server failed";
        public string EZDesign_MAIN_Body_7_0_Msg_NotValue = "This is not a integer !!";

        /// <summary>
        /// The last three messages end with '.', '?' (without a leading space) and ' !'.
        /// </summary>
        public string EZDesign_MAIN_Body_7_0_Msg_OutOfRange = "The Zoom Scale is out of range.";
        public string EZDesign_MAIN_Body_7_0_Msg_ReadTMPFile = "Do you want to read temp design file?";
        public string EZDesign_MAIN_Body_7_0_Msg_PrinterInvalid = "Printer is invalid !";
        #endregion

        /// <summary>
        /// StatusStrip
        /// </summary>
        #region Status Strip
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_RunStitches = "Run Stitches";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_Stitches = "Stitches";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_StitchesPreview = "Stitches Preview";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_Measuring = "Measuring...";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_MeasureLength = "Length";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_ZoomScale = "Zoom Scale";
        /// <summary>
        /// Each group or object text ends in a layer tag in parentheses, either '(Stitch-Layer)' or
        /// '(Design-Layer)'. The entries from FontObject onward carry no tag.
        /// </summary>
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_StitchesGroup = "Stitches Group (Stitch-Layer)";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_ShapesGroup = "Shapes Group (Design-Layer)";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_StitchObject = "Stitch Object (Stitch-Layer)";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_ImageObject = "Image Object (Design-Layer)";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_TextObject = "Text Object (Design-Layer)";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_BlocksObject = "Blocks Object (Design-Layer)";
        /// <summary>
        /// The remaining status texts are short names for parts of a design. None of them has a
        /// layer tag.
        /// </summary>
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_FontObject = "Font Object";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_Outline = "Outline";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_Midline = "Midline";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_Block = "Block";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_StitchLines = "Stitch Lines";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_JumpLines = "Jump Lines";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_StitchCurve = "Stitch Curve";
        public string EZDesign_MAIN_toolStripStatus_8_0_Ifo_ShapeObject = "Shape Object";
        #endregion
        #endregion

        #region 421 EZDesign/frm3DPreview
        /// <summary>
        /// 421
        /// </summary>
        public string EZDesign_frm3DPreview_Body_0_0_frm3DPreview = "3D Preview";

        #region Tool Bars
        /// <summary>
        /// The 3D preview toolbar uses Body_0_1, and the form caption above uses Body_0_0.
        /// </summary>
        public string EZDesign_frm3DPreview_Body_0_1_toolBtn_ZoomOriginal = "Zoom Original";
        public string EZDesign_frm3DPreview_Body_0_1_toolBtn_ZoomIn = "Zoom In";
        public string EZDesign_frm3DPreview_Body_0_1_toolBtn_ZoomOut = "Zoom Out";
        public string EZDesign_frm3DPreview_Body_0_1_toolCbo_Zoom = "Zoom Scale";
        /// <summary>
        /// FabricColor shows 'Fabric Color' here, while the main toolbar field with the same ending
        /// shows 'Fabric'.
        /// </summary>
        public string EZDesign_frm3DPreview_Body_0_1_toolBtn_FabricColor = "Fabric Color";
        public string EZDesign_frm3DPreview_Body_0_1_toolBtn_Close = "Close";
        #endregion
        #endregion

        #region 431 EZDesign/frmInformation
        /// <summary>
        /// 431
        /// </summary>
        public string EZDesign_frmInformation_Body_1_0_frmInformation = "Information";

        /// <summary>
        /// The tab and the two group boxes carry no colon. The Basic labels that follow mix ':'
        /// endings with bare words.
        /// </summary>
        public string EZDesign_frmInformation_Body_1_0_tabPage_Design = "Design";
        public string EZDesign_frmInformation_Body_1_0_groupBox_Thread = "Thread";

        public string EZDesign_frmInformation_Body_1_0_groupBox_Basic = "Basic";
        /// <summary>
        /// Jumps, Design Name, Version and Stitches end in ':' with no space before it.
        /// TagColorChanges and TagColors carry no colon.
        /// </summary>
        public string EZDesign_frmInformation_Body_1_0_label_TagJumps = "Jumps:";
        public string EZDesign_frmInformation_Body_1_0_label_TagDesignName = "Design Name:";
        public string EZDesign_frmInformation_Body_1_0_label_TagVersion = "Version:";
        public string EZDesign_frmInformation_Body_1_0_label_TagStitches = "Stitches:";
        public string EZDesign_frmInformation_Body_1_0_label_TagColorChanges = "Color Chagnes";
        public string EZDesign_frmInformation_Body_1_0_label_TagColors = "Colors";

        public string EZDesign_frmInformation_Body_1_0_groupBox_Range = "Range";
        /// <summary>
        /// Of the range labels, Left, Top, End X, Right and End Y end in ':', while Width, Bottom
        /// and Height do not.
        /// </summary>
        public string EZDesign_frmInformation_Body_1_0_label_TagLeft = "Left:";
        public string EZDesign_frmInformation_Body_1_0_label_TagTop = "Top:";
        public string EZDesign_frmInformation_Body_1_0_label_TagEndX = "End X:";
        public string EZDesign_frmInformation_Body_1_0_label_TagWidth = "Width";
        public string EZDesign_frmInformation_Body_1_0_label_TagRight = "Right:";
        public string EZDesign_frmInformation_Body_1_0_label_TagBottom = "Bottom";
        public string EZDesign_frmInformation_Body_1_0_label_TagEndY = "End Y:";
        public string EZDesign_frmInformation_Body_1_0_label_TagHeight = "Height";
        #endregion

        #region 441 EZDesign/frmSetGrid
        /// <summary>
        /// 441
        /// </summary>
        public string EZDesign_frmSetGrid_Body_2_0_frmSetGrid = "Set Grid";
        /// <summary>
        /// The grid form uses 2_0. Point and Line are radio texts, the two check boxes have no
        /// colon, and Grid Size uses ' :'.
        /// </summary>
        public string EZDesign_frmSetGrid_Body_2_0_radioGridPoint = "Point";
        public string EZDesign_frmSetGrid_Body_2_0_radioGridLine = "Line";
        public string EZDesign_frmSetGrid_Body_2_0_chkSnapGrid = "Snap To Grid";
        public string EZDesign_frmSetGrid_Body_2_0_chkShowGrid = "Show Grid";
        public string EZDesign_frmSetGrid_Body_2_0_label_GridSize = "Grid Size :";
        #endregion
        #endregion
    }
}
