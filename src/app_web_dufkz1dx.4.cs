/*
 * These are ASP.NET Web Forms page classes for an admin area built from frames: a login page, a
 * left menu, a top bar, a main panel and an empty default and bottom page. A successful login
 * writes four session keys: LoginUid, LoginUpwd, LoginMemuRight and LoginUserName. The left, top
 * and main frames read those keys with ToString, so they expect login to have run first in the
 * same session. The left frame reads the MenuInfo rows in three nested levels and builds the menu
 * as one raw HTML string. It keeps only the rows allowed by the LoginMemuRight string. Logout on
 * the top frame sets the same four keys back to null.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Caching;
using System.Runtime.CompilerServices;
using MiteTo;
using MiteTo.Acquisition;
using jalteMexBL;
using System.Data;

/// <summary>
/// Left navigation frame. It turns the admin menu tree into nested div and anchor markup and writes
/// the result into the lblMenu literal.
/// </summary>
public class Admin_FrameLeft : conn, IRequiresSessionState {
    protected HtmlHead Head1;
    
    private clsCookie cookie = new clsCookie();
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    protected global::System.Web.UI.WebControls.Literal lblMenu;
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        // The menu is built only on the first request. On a postback the literal keeps its text
        // through view state and the database is not read again.
        if ((this.IsPostBack != true)) {
            this.Bind();
        }
    }
    
    /// <summary>
    /// Builds the top-level sections, which are rows with backId=0, in Sort order. Each section
    /// holds the markup that GetChild returns for its own Uid.
    /// </summary>
    private void Bind() {
        System.Text.StringBuilder menu = new System.Text.StringBuilder();
        string wh = " WHERE backId=0 AND IsAdmin=1 order by sort";
        // The rights string is either "*" for full access or a comma-wrapped list of Uids. For
        // example, ",3,7," matches Uid 7 through ",7,", but Uid 77 does not match because ",77,"
        // is not in the string.
        string menuright = this.Session["LoginMemuRight"].ToString();
        string qSql = "UId,MenuName,MenuUrl,BackId,showType";
        System.Data.DataTable dtb = BLMenuInfo.getDtb("GeAdminLeftTn", wh, qSql);
        if ((dtb == null)) {
            return;
        }
        // Stays empty for the first section that is rendered. After that it holds a display:none
        // style, so only the first visible section starts expanded.
        string noneDislay = "";
        for (int i = 0; i < dtb.Rows.Count; i++) {
            if (((menuright == "*") 
                        || (menuright.IndexOf((("," + dtb.Rows[i]["Uid"].ToString()) + ",")) > -1))) {
                string showType = dtb.Rows[i]["showType"].ToString();
                // For rows whose showType is not "1", shownum stays "", so the test below passes
                // and the section is always rendered.
                string shownum = "";
                if ((showType == "1")) {
                    string wh2 = (" WHERE BackId=" + dtb.Rows[i]["Uid"].ToString());
                    // For showType "1", the row's children are counted. A count of "0" hides an
                    // empty group; any other count keeps it.
                    shownum = clsCommon.CountTable("CountUPTn", "MenuInfo", wh2, "Uid");
                }
                if ((shownum != "0")) {
                    menu.Append((("<div id=\"Menu_" + dtb.Rows[i]["Uid"].ToString()) 
                                    + "\" class=\"Menu\">"));
                    // The clickable header calls fun.MenuShowHide with the id of the MenuSub_ div
                    // that follows. The two ids must share the same Uid suffix.
                    menu.Append((((("<div id=\"MenuRoot_" + dtb.Rows[i]["Uid"].ToString()) 
                                    + ("\" class=\"MenuRoot menuRootBg\" onclick=\"fun.MenuShowHide(\'MenuSub_" 
                                    + (dtb.Rows[i]["Uid"].ToString() + "\')\">"))) 
                                    + (dtb.Rows[i]["MenuName"].ToString() + "</div>"))));
                    menu.Append((((((("<div id=\"MenuSub_" + dtb.Rows[i]["Uid"].ToString()) 
                                    + "\" ") 
                                    + (noneDislay + (" class=\"MenuSub menusubBtn\">" 
                                    + ("<div id=\"MenuLine_" + dtb.Rows[i]["Uid"].ToString()) 
                                    + "\" class=\"MenuLine\">"))) 
                                    + "<img src=\"adminImg/images/menu_topline.gif\" width=\"182\" height=\"5\" alt=\"\" /></div>") 
                                    + GetChild(dtb.Rows[i]["Uid"].ToString())) 
                                    + "</div>"));
                    menu.Append("</div>");
                    // This is set only after a section has been appended. Sections that were
                    // skipped for rights or an empty count do not move the expanded slot.
                    noneDislay = "style=\"display:none\"";
                }
            }
        }
        this.lblMenu.Text = menu.ToString();
    }
    
    /// <summary>
    /// Builds the second level under one top-level Uid. A row with showType "1" becomes a
    /// collapsible group filled by GetChild2. Any other row becomes a link that opens in the
    /// MainMenu frame. The rights filter and the empty-group check work the same way as in Bind.
    /// </summary>
    private string GetChild(string ParentID) {
        string menuright = this.Session["LoginMemuRight"].ToString();
        string wh = (" WHERE backId=" 
                    + (ParentID + " AND IsAdmin=1 ORDER BY Sort"));
        string qSql = "UId,MenuName,MenuUrl,BackId,showType,proId";
        System.Data.DataTable dtb = BLMenuInfo.getDtb("GeAdminLeftTn", wh, qSql);
        if ((dtb == null)) {
            return "";
        }
        System.Text.StringBuilder menu = new System.Text.StringBuilder("");
        // The prefix is never changed in this method, so second-level labels are written without
        // an indent marker.
        string prefix = "";
        for (int i = 0; i < dtb.Rows.Count; i++) {
            if (((menuright == "*") 
                        || (menuright.IndexOf((("," + dtb.Rows[i]["Uid"].ToString()) + ",")) > -1))) {
                string showType = dtb.Rows[i]["showType"].ToString();
                string shownum = "";
                if ((showType == "1")) {
                    string wh2 = (" WHERE BackId=" + dtb.Rows[i]["Uid"].ToString());
                    shownum = clsCommon.CountTable("CountUPTn", "MenuInfo", wh2, "Uid");
                }
                if ((shownum != "0")) {
                    if ((showType == "1")) {
                        // The group anchor toggles a MenuSub2_ div that starts hidden. That div
                        // holds the third-level links for this row.
                        menu.Append(((("<a href=\"#\" class=\"level1\" onclick=\"fun.MenuShowHide(\'MenuSub2_" 
                                        + (dtb.Rows[i]["Uid"].ToString() + "\')\">")) 
                                        + (prefix + (dtb.Rows[i]["MenuName"].ToString() + "</a>")))));
                        menu.Append((("<div id=\"MenuSub2_" + dtb.Rows[i]["Uid"].ToString()) 
                                        + "\" style=\"display:none\">"));
                        menu.Append(this.GetChild2(dtb.Rows[i]["Uid"].ToString()));
                        menu.Append("</div>");
                    }
                    else {
                        // A stored MenuUrl is used as it is. The showType cases below build a
                        // product page URL only when the column is empty.
                        string MenuUrl = dtb.Rows[i]["MenuUrl"].ToString();
                        if ((MenuUrl == "")) {
                            if ((showType == "2")) {
                                string wh3 = (" WHERE oneId=" + dtb.Rows[i]["proId"].ToString());
                                // For showType "2" the link points at the edit form of the first
                                // product record found for this proId. If that lookup returns null
                                // or no rows, MenuUrl stays empty and the anchor gets an empty
                                // href.
                                System.Data.DataTable dtb2 = BLproInfo.getDtb("GetPRoOne", wh3, "Uid");
                                if (((dtb2 != null) 
                                            && (dtb2.Rows.Count > 0))) {
                                    MenuUrl = (((("product/addproInfo.aspx?oneId=" + dtb.Rows[i]["proId"].ToString()) 
                                                    + "&IsPro=0&Uid=") 
                                                    + (dtb2.Rows[0][0].ToString() + "&Isdy=1")));
                                }
                            }
                            // Types "3" and "5" both open the product list for this proId; "5"
                            // also adds IsJob=1. Any other type with an empty MenuUrl renders an
                            // empty href.
                            if ((showType == "3")) {
                                MenuUrl = (("product/proInfoList.aspx?oneId=" + dtb.Rows[i]["proId"].ToString()) + "&IsPro=0");
                            }
                            if ((showType == "5")) {
                                MenuUrl = (("product/proInfoList.aspx?oneId=" + dtb.Rows[i]["proId"].ToString()) + "&IsPro=0&IsJob=1");
                            }
                        }
                        menu.Append((("<a href=\"" + MenuUrl) 
                                        + ("\" target=\"MainMenu\">" 
                                        + (prefix + (dtb.Rows[i]["MenuName"].ToString() + "</a>")))));
                    }
                }
            }
        }
        return menu.ToString();
    }
    
    /// <summary>
    /// Builds the third and last level under one grouping Uid. It does not recurse further, so menu
    /// depth is fixed at three.
    /// </summary>
    private string GetChild2(string ParentID) {
        string menuright = this.Session["LoginMemuRight"].ToString();
        string wh = (" WHERE backId=" 
                    + (ParentID + " AND IsAdmin=1 ORDER BY Sort"));
        string qSql = "UId,MenuName,MenuUrl,BackId,showType";
        System.Data.DataTable dtb = BLMenuInfo.getDtb("GeAdminLeftTn", wh, qSql);
        if ((dtb == null)) {
            return "";
        }
        System.Text.StringBuilder menu = new System.Text.StringBuilder("");
        string prefix = "";
        for (int i = 0; i < dtb.Rows.Count; i++) {
            if (((menuright == "*") 
                        || (menuright.IndexOf((("," + dtb.Rows[i]["Uid"].ToString()) + ",")) > -1))) {
                string MenuUrl = dtb.Rows[i]["MenuUrl"].ToString();
                // A row with no URL falls back to the generic Admin_All page, keyed by its own
                // Uid. For example, Uid 42 gives Admin_All.aspx?treeid=42.
                MenuUrl = ((MenuUrl == "") ? ("Admin_All.aspx?treeid=" + dtb.Rows[i]["Uid"].ToString()) : MenuUrl);
                // Every third-level link gets a "|--" marker with a non-breaking space, to show
                // visually that it sits under its group.
                prefix = "|--&nbsp;";
                menu.Append((("<a href=\"" + MenuUrl) 
                                + ("\" target=\"MainMenu\">" 
                                + (prefix + (dtb.Rows[i]["MenuName"].ToString() + "</a>")))));
            }
        }
        return menu.ToString();
    }
}
/// <summary>
/// Bottom frame. It derives from Page instead of conn and has no page logic.
/// </summary>
public class Admin_FrameBottom : System.Web.UI.Page, IRequiresSessionState {
    protected HtmlHead Head1;
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected void Page_Load(object sender, System.EventArgs e) {
    }
}
/// <summary>
/// Login page. It checks user name, password and the verification code, then fills the session keys
/// that the other admin frames read.
/// </summary>
public class Admin_AdminLogin : conn, IRequiresSessionState {
    protected System.Web.UI.HtmlControls.HtmlTitle Title_CPLogin;
    
    private clsCookie cookie = new clsCookie();
    
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    protected global::System.Web.UI.WebControls.TextBox txtUserName;
    
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    
    protected global::System.Web.UI.HtmlControls.HtmlInputText code1;
    
    protected global::System.Web.UI.HtmlControls.HtmlImage ImgCode;
    
    protected global::System.Web.UI.WebControls.Button btnLogin;
    
    protected global::System.Web.UI.WebControls.Button butCode;
    
    protected global::System.Web.UI.UpdatePanel UpdatePanel2;
    
    protected global::System.Web.UI.HtmlControls.HtmlForm logonForm;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        if ((this.IsPostBack != true)) {
            // A Yz=1 query value shows a not-logged-in or no-permission message and sends the
            // browser back to this same login page.
            string err = Request.QueryString["Yz"];
            if ((err == "1")) {
                clsJavaScript.ShowAndRedirect("您没有登录或者没有权限管理后台!", "AdminLogin.aspx");
            }
        }
    }
    
    /// <summary>
    /// The checks run in order: user name, then password, then verification code, then the database
    /// lookup. The first failure shows a message and returns, so the lookup runs only when all
    /// three inputs pass.
    /// </summary>
    protected void btnLogin_Click(object sender, System.EventArgs e) {
        if ((txtUserName.Text == "")) {
            clsJavaScript.Show("请输入用户名!");
            return;
        }
        if ((txtPassword.Text == "")) {
            clsJavaScript.Show("请输入密码!");
            return;
        }
        // The code is compared case-insensitively with the value held under "Code" in
        // clsCookie.CkeSession. If no code is stored there, the attempt is rejected.
        if (((cookie.CkeSession["Code"] == null) || (code1.Value.ToLower() != cookie.CkeSession["Code"].ToLower()))) {
            clsJavaScript.Show("验证码输入错误，请重新输入!");
            return;
        }
        // The MD5 text of the password is what the Upwd column is compared against. The same text
        // is later stored in the session instead of the typed password.
        string cSum = clsCommon.strMd5(txtPassword.Text);
        // Single quotes in the user name are doubled before it is placed inside the quoted SQL
        // literal.
        string where = (" WHERE Ucode=\'" 
                    + (txtUserName.Text.Replace("\'", "\'\'") + "\' AND Upwd=\'" 
                    + (clsCommon.strMd5(txtPassword.Text) + "\'")));
        System.Data.DataTable dtb = BLUserInfo.getDtb("GetLoginTn", where, "Uid,MemuRight,UserName");
        if ((dtb == null)) {
            return;
        }
        if ((dtb.Rows.Count > 0)) {
            this.Session["LoginUid"] = dtb.Rows[0]["Uid"].ToString();
            this.Session["LoginUpwd"] = cSum;
            this.Session["LoginMemuRight"] = dtb.Rows[0]["MemuRight"].ToString();
            this.Session["LoginUserName"] = dtb.Rows[0]["UserName"].ToString();
            // The session lifetime is set to 30 minutes from the last request, starting at login.
            this.Session.Timeout = 30;
            string url = Request.Url.AbsoluteUri;
            url = url.Split('/')[2];
            if ((url.IndexOf(":") > -1)) {
                url = url.Split(':')[0];
            }
            url = url.ToLower().Replace("www.", "");
            string assembly = "";
            // The stored assembly value comes from the first row of the site settings. It is sent
            // to a remote page together with the host name.
            System.Data.DataTable dtb2 = BLwebBase.getDtb("GetAssTn", "", "assembly");
            assembly = dtb2.Rows[0][0].ToString();
            string str = getRemoteHtml.GetHtml("http://www.license-check.example/AssWeb.aspx?eName=" + url + "&AssNo=" + assembly, "utf-8");
            // Only a reply of exactly "0" changes anything: it saves IsAss=false through
            // BLwebBase.Update. Any other reply leaves the setting as it is, and the login still
            // goes ahead.
            if ((str == "0")) {
                Md_webBase model = new Md_webBase();
                model.IsAss = false;
                BLwebBase.Update(model, "");
            }
            // The successful login is logged before the redirect. Response.Redirect ends the
            // current response, so it has to come last.
            this.addLogs((txtUserName.Text + "成功登录到后台！"), 0);
            Response.Redirect("default.aspx");
            return;
        }
        clsJavaScript.Show("用户名或者密码错误！");
    }
    
    /// <summary>
    /// Adds a new random number to the image URL on each click. The URL then differs every time, so
    /// the browser requests a fresh CheckCode image.
    /// </summary>
    protected void butCode_Click(object sender, System.EventArgs e) {
        Random ran = new Random();
        string randValue = (ran.NextDouble() * 10000000.01).ToString();
        this.ImgCode.Src = ("../CheckCode.aspx?Rand=" + randValue);
        this.ImgCode.Alt = "看不清，单击换一个";
    }
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
}
/// <summary>
/// Default page of the admin area. It declares an AdminYz user control of type admin_Cookie_Cook
/// and has no page logic of its own.
/// </summary>
public class Admin_Default : conn, IRequiresSessionState {
    protected HtmlHead Head1;
    
    protected admin_Cookie_Cook AdminYz;
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    protected void Page_Load(object sender, System.EventArgs e) {
    }
}
public class Admin_FrameMain : conn, IRequiresSessionState {
    protected HtmlHead Head1;
    
    private clsCookie cookie = new clsCookie();
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    
    protected global::System.Web.UI.WebControls.Literal lblUserName;
    
    protected global::System.Web.UI.WebControls.Label MachineName;
    
    protected global::System.Web.UI.WebControls.Label LOCAL_ADDR;
    
    protected global::System.Web.UI.WebControls.Label SERVER_NAME;
    
    protected global::System.Web.UI.WebControls.Label SERVER_PORT;
    
    protected global::System.Web.UI.WebControls.Label APPL_PHYSICAL_PATH;
    
    protected global::System.Web.UI.WebControls.Label ServerView;
    
    protected global::System.Web.UI.WebControls.Label lblLoginLastTimes;
    
    protected global::System.Web.UI.WebControls.Label lblLoginLastIP;
    
    protected global::System.Web.UI.WebControls.Label lblLoginCurrTimes;
    
    protected global::System.Web.UI.WebControls.Label lblLoginCurrIP;
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    /// <summary>
    /// The user name is written on every request, including postbacks and the Err=2 case, because
    /// the session read comes before any other check.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e) {
        lblUserName.Text = this.Session["LoginUserName"].ToString();
        // Err=2 in the query string shows a no-permission message and reloads this frame without
        // that parameter.
        if ((Request.QueryString["Err"] == "2")) {
            clsJavaScript.ShowAndRedirect("您没有权限管理此页面\\n如有疑问请与管理员联系！", "FrameMain.aspx");
            return;
        }
        if ((this.IsPostBack != true)) {
            this.MachineName.Text = Server.MachineName;
            this.LOCAL_ADDR.Text = Request.ServerVariables["LOCAL_ADDR"];
            this.SERVER_NAME.Text = Request.ServerVariables["SERVER_NAME"];
            this.SERVER_PORT.Text = Request.ServerVariables["SERVER_PORT"];
            this.APPL_PHYSICAL_PATH.Text = Request.ServerVariables["APPL_PHYSICAL_PATH"];
            string userAgent = Request.ServerVariables["HTTP_USER_AGENT"];
            // Shows the second ";"-separated part of the user agent. For example, "Mozilla/5.0
            // (Windows NT 10.0; Win64; x64)" gives " Win64". A user agent with no ";" is shown
            // whole.
            string[] parts = userAgent.Split(';');
            this.ServerView.Text = ((parts.Length > 1) ? parts[1] : userAgent);
        }
    }
}
/// <summary>
/// Top frame. It shows the logged-in user and holds the logout button.
/// </summary>
public class Admin_FrameTop : conn, IRequiresSessionState {
    protected HtmlHead Head1;
    
    private clsCookie cookie = new clsCookie();
    
    protected global::System.Web.UI.WebControls.Button btnLogout;
    
    protected global::System.Web.UI.WebControls.Literal litName;
    
    protected global::System.Web.UI.WebControls.Literal Lit_Lang;
    
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        if ((this.IsPostBack != true)) {
            this.litName.Text = ("<font color=\"red\">" + (this.Session["LoginUserName"].ToString() + "</font>"));
            // Attaches a confirmation prompt to the logout button, so the click postback runs only
            // after the user agrees.
            clsJavaScript.ShowConfirm(this.btnLogout, "确定退出后台管理系统？\\n确定退出请点‘确定’,否则请点‘取消’");
        }
    }
    
    /// <summary>
    /// Clears exactly the four session keys that login set, without abandoning the session. It then
    /// passes a logged-out message and the login page to clsJavaScript.ShowAndTopRedirect.
    /// </summary>
    protected void btnLogout_Click(object sender, System.EventArgs e) {
        this.Session["LoginUid"] = null;
        this.Session["LoginUpwd"] = null;
        this.Session["LoginMemuRight"] = null;
        this.Session["LoginUserName"] = null;
        clsJavaScript.ShowAndTopRedirect("您已安全退出！", "AdminLogin.aspx");
    }
    
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
}
