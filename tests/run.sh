#!/usr/bin/env bash
# The back office's tests: a copy of the built site with a fresh database from schema.sql, served as
# `make run` serves it (serve.sh), driven with curl as a browser does. Ends with "N passed, N failed".
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
T=$(mktemp -d)
cp -r "$top/src" "$T/site"
rm -f "$T/site/App_Data/site.db"
sqlite3 "$T/site/App_Data/site.db" <"$top/src/App_Data/schema.sql"
# The test reads the captcha as a person reads the image.
printf '<%%@ Page Language="C#" %%><%%= Session["Code"] %%>' >"$T/site/code.aspx"
PORT=18080 FCGI_PORT=19000 bash "$top/serve.sh" "$T/site" >"$T/serve.log" 2>&1 &
server=$!
trap 'kill $server; wait; rm -rf "$T"' EXIT
B=http://127.0.0.1:18080
passed=0 failed=0 jar=$T/jar agent="Mozilla/5.0 (X11; Linux x86_64) curl"

db() { sqlite3 "$T/site/App_Data/site.db" "$1"; }
# req URL [curl args]: sets body, status and location
req() {
    body=$(curl -s -m 60 -b "$jar" -c "$jar" -A "$agent" -D "$T/head" "$@")
    status=$(sed -n '1s/^HTTP[^ ]* \([0-9]*\).*/\1/p' "$T/head")
    location=$(sed -n 's/^Location: *//Ip' "$T/head" | tr -d '\r')
}
field() { printf '%s' "$body" | sed -n "s/.*id=\"$1\" value=\"\([^\"]*\)\".*/\1/p"; }
# postback URL name=value...: posts the form in body back with its __VIEWSTATE and __EVENTVALIDATION
postback() {
    local url=$1 args=()
    shift
    args+=(--data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)")
    for kv in "$@"; do args+=(--data-urlencode "$kv"); done
    req "$url" "${args[@]}"
}
has() { [[ $body == *"$1"* ]]; }
check() {
    if "${@:2}"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi
}
# login USER PASS [CODE]: a new session posts the login form; CODE defaults to the captcha's own
login() {
    jar=$T/$1.jar
    rm -f "$jar"
    req $B/Admin/AdminLogin.aspx
    local page=$body
    req $B/CheckCode.aspx -o /dev/null
    req $B/code.aspx
    local code=${3-$body}
    body=$page
    postback $B/Admin/AdminLogin.aspx "txtUserName=$1" "txtPassword=$2" "code1=$code" btnLogin=登录
}
sent_to_login() { req $B/Admin/default.aspx && [ "$status" = 302 ] && [ "$location" = "/Admin/AdminLogin.aspx?Yz=1" ]; }

for i in $(seq 60); do curl -sf -o /dev/null -m 60 $B/Admin/FrameBottom.aspx && break; sleep 1; done

# The login
req $B/CheckCode.aspx -o "$T/code.png"
check "CheckCode.aspx answers an image" [ "$(head -c 4 "$T/code.png" | tail -c 3)" = PNG ]

refused() { has "alert('$1')" && sent_to_login; }
login "" admin
check "an empty user name is refused" refused "请输入用户名!"
login admin admin WRONG
check "a wrong captcha is refused" refused "验证码输入错误，请重新输入!"
jar=$T/lapsed.jar
req $B/Admin/AdminLogin.aspx
postback $B/Admin/AdminLogin.aspx txtUserName=admin txtPassword=admin code1=abcd btnLogin=登录
check "a login whose session holds no captcha (it lapsed) is refused" refused "验证码输入错误，请重新输入!"
login admin wrong
check "a wrong password is refused" refused "用户名或者密码错误！"

logged_in() {
    [ "$status" = 302 ] && [ "$location" = /Admin/default.aspx ] &&
        [ "$(db "SELECT LogType, LogIP FROM LogInfo WHERE LogText='admin成功登录到后台！'")" = "0|127.0.0.1" ] &&
        [ "$(db 'SELECT IsAss FROM webBase')" = 0 ]
}
login admin admin
check "a right login goes on to default.aspx, logs, and records the licence refusal" logged_in
admin=$jar

req "$B/Admin/AdminLogin.aspx?Yz=1"
check "?Yz=1 shows the notice" has "alert('您没有登录或者没有权限管理后台!');window.location.href='AdminLogin.aspx';"

req $B/Admin/AdminLogin.aspx
postback $B/Admin/AdminLogin.aspx butCode=换一个
check "butCode gives the captcha a new src" has 'src="../CheckCode.aspx?Rand='

# The back office after login
frameset() { req $B/Admin/default.aspx && [ "$status" = 200 ] && has '<frame src="FrameMain.aspx" name="MainMenu" />'; }
jar=$admin
check "default.aspx answers the frameset after a login" frameset

req $B/Admin/FrameTop.aspx
check "the top bar shows the name in red" has '<font color="red">admin</font>'
check "logout asks for confirmation" has 'onclick="return confirm(&#39;确定退出后台管理系统？\n'

main_frame() {
    has '欢迎您，admin' && has '<span id="SERVER_PORT">18080</span>' && has "<span id=\"APPL_PHYSICAL_PATH\">$T/site/</span>" &&
        has '<span id="ServerView"> Linux x86_64) curl</span>'
}
req $B/Admin/FrameMain.aspx
check "the main frame shows the user, the server and the browser" main_frame
req "$B/Admin/FrameMain.aspx?Err=2"
check "?Err=2 alerts the no-permission notice" has "alert('您没有权限管理此页面\n如有疑问请与管理员联系！');window.location.href='FrameMain.aspx';"
req $B/Admin/FrameBottom.aspx
check "the bottom frame answers its page" [ "$status" = 200 ]

db "INSERT INTO MenuInfo (UId, MenuName, MenuUrl, BackId, showType, proId, IsAdmin, Sort) VALUES
    (1, 'Site', '', 0, 0, 0, 1, 1), (2, 'Users', 'users.aspx', 1, 0, 0, 1, 1), (3, 'Tree', '', 1, 1, 0, 1, 2),
    (4, 'Leaf', '', 3, 0, 0, 1, 1), (5, 'EmptyTree', '', 1, 1, 0, 1, 3), (6, 'OnePro', '', 1, 2, 7, 1, 4),
    (7, 'ProList', '', 1, 3, 7, 1, 5), (8, 'Jobs', '', 1, 5, 7, 1, 6), (9, 'More', 'more.aspx', 0, 0, 0, 1, 2),
    (10, 'NotAdmin', '', 0, 0, 0, 0, 3), (11, 'EmptyRoot', '', 0, 1, 0, 1, 4);
    INSERT INTO proInfo (Uid, oneId) VALUES (20, 7), (21, 7);
    INSERT INTO UserInfo (Uid, Ucode, Upwd, MemuRight, UserName)
    VALUES (2, 'editor', '5aee9dbd2a188839105073571bee1b1f', ',1,2,', 'editor');"
menu_rules() {
    req $B/Admin/FrameLeft.aspx
    has '<div id="MenuSub_1"  class="MenuSub menusubBtn">' && has '<div id="MenuSub_9" style="display:none" class=' &&
        has '<a href="users.aspx" target="MainMenu">Users</a>' &&
        has "onclick=\"fun.MenuShowHide('MenuSub2_3')\">Tree</a><div id=\"MenuSub2_3\" style=\"display:none\"><a href=\"Admin_All.aspx?treeid=4\" target=\"MainMenu\">|--&nbsp;Leaf</a></div>" &&
        ! has EmptyTree && ! has NotAdmin && ! has EmptyRoot &&
        has '<a href="product/addproInfo.aspx?oneId=7&IsPro=0&Uid=20&Isdy=1" target="MainMenu">OnePro</a>' &&
        has '<a href="product/proInfoList.aspx?oneId=7&IsPro=0" target="MainMenu">ProList</a>' &&
        has '<a href="product/proInfoList.aspx?oneId=7&IsPro=0&IsJob=1" target="MainMenu">Jobs</a>' || return 1
    login editor editor
    req $B/Admin/FrameLeft.aspx
    has '>Site</div>' && has '>Users</a>' && ! has Tree && ! has OnePro && ! has More
}
check "the left menu follows MenuInfo and the user's rights" menu_rules

jar=$admin
req $B/Admin/FrameTop.aspx
postback $B/Admin/FrameTop.aspx btnLogout=退出
check "logout alerts and sends the top window to the login" has "alert('您已安全退出！');top.location.href='AdminLogin.aspx';"
check "after logout default.aspx goes back to the login" sent_to_login

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
