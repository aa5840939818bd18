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

for i in $(seq 60); do curl -s -o /dev/null -m 60 $B/Admin/FrameBottom.aspx && break; sleep 1; done

# The login
req $B/CheckCode.aspx -o "$T/code.png"
check "CheckCode.aspx answers an image" [ "$(head -c 4 "$T/code.png" | tail -c 3)" = PNG ]

refused() { has "alert('$1')" && sent_to_login; }
login "" admin
check "an empty user name is refused" refused "请输入用户名!"
login admin admin WRONG
check "a wrong captcha is refused" refused "验证码输入错误，请重新输入!"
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

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
