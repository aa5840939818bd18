using System;
using jalteMexBL;

// The base page of the back office.
public class conn : System.Web.UI.Page {
    
    // Writes a log row: text, type, client IP and time.
    protected void addLogs(string text, int type) {
        // Values bind in order to @p0..@p3, and the time is the server's local time.
        SqlHelper.Execute("INSERT INTO LogInfo (LogText, LogType, LogIP, LogTime) VALUES (@p0, @p1, @p2, @p3)", text, type, this.Request.UserHostAddress, DateTime.Now);
    }
}
