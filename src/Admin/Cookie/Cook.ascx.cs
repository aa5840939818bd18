using System;
using MiteTo;
using jalteMexBL;

// The login guard: without a session login that matches a UserInfo row, back to the login page.
public class admin_Cookie_Cook : System.Web.UI.UserControl {
    
    private clsCookie cookie = new clsCookie();
    
    protected void Page_Load(object sender, System.EventArgs e) {
        // The clause starts with a space because it is appended directly after the table name.
        string where = " WHERE Uid='" + this.cookie.CkeSession["LoginUid"] + "' AND Upwd='" + this.cookie.CkeSession["LoginUpwd"] + "'";
        System.Data.DataTable dtb = BLUserInfo.getDtb("CheckLoginTn", where, "Uid");
        // A failed query returns null and redirects just like a missing match.
        if (dtb == null || dtb.Rows.Count == 0) {
            this.Response.Redirect("AdminLogin.aspx?Yz=1");
        }
    }
}
