/*
 * Page_Load picks four random characters, stores them in the session, renders them on a 64x24
 * white bitmap, then sends the image bytes as the whole response.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.SessionState;

// The login's captcha: a random code kept in Session["Code"], drawn as a PNG image.
public class CheckCode : System.Web.UI.Page, IRequiresSessionState {
    
    protected void Page_Load(object sender, System.EventArgs e) {
        string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        Random ran = new Random();
        string code = "";
        // Each of the four picks is uniform over 36 characters, so there are 36^4 = 1,679,616
        // possible codes.
        for (int i = 0; i < 4; i++) {
            code = (code + chars[ran.Next(chars.Length)]);
        }
        // Each request overwrites the stored value, so only the most recently served image matches
        // the session.
        this.Session["Code"] = code;
        using (Bitmap image = new Bitmap(64, 24)) {
            using (Graphics g = Graphics.FromImage(image)) {
                g.Clear(Color.White);
                g.DrawString(code, new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold), Brushes.DarkBlue, 4, 2);
            }
            // The PNG is encoded into memory first so the finished byte array can be sent with one
            // BinaryWrite.
            MemoryStream stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            this.Response.ContentType = "image/png";
            this.Response.BinaryWrite(stream.ToArray());
        }
    }
}
