// Client side of CompareControl. The page's startup script sets compareUrl, msg_overrun,
// msg_cannot, panelId, compareText, compareCount and compareClear, then calls redraw().
// The chosen items live in a cookie, so the list stays from page to page:
// one group (SortId) at a time, at most compareCount items, each as id:name.
var compareUrl = '', msg_overrun = '', msg_cannot = '', panelId = '';
var compareText = '', compareCount = 5, compareClear = '';

function compareRead() {
    var m = document.cookie.match(/(?:^|;\s*)__compare=([^;]*)/);
    var list = { sort: '', items: [] };
    if (m && m[1] != '') {
        var parts = unescape(m[1]).split('|');
        list.sort = parts[0];
        for (var i = 1; i < parts.length; i++) {
            var p = parts[i].split(':');
            list.items.push({ id: p[0], name: p.slice(1).join(':') });
        }
    }
    return list;
}

function compareWrite(list) {
    var parts = [list.sort];
    for (var i = 0; i < list.items.length; i++) parts.push(list.items[i].id + ':' + list.items[i].name);
    document.cookie = '__compare=' + escape(list.items.length > 0 ? parts.join('|') : '') + '; path=/';
}

// Called by a checkbox: adds or removes its item; a checkbox of another group starts a new list.
function check(sortId, id, name) {
    var box = document.getElementById(id);
    var list = compareRead();
    if (list.sort != sortId) list = { sort: sortId, items: [] };
    var at = -1;
    for (var i = 0; i < list.items.length; i++) if (list.items[i].id == id) at = i;
    if (box.checked) {
        if (at < 0) {
            if (list.items.length >= compareCount) {
                alert(msg_overrun);
                box.checked = false;
                return;
            }
            list.items.push({ id: id, name: name });
        }
    } else if (at >= 0) {
        list.items.splice(at, 1);
    }
    compareWrite(list);
    redraw();
}

function compareClearAll() {
    var list = compareRead();
    for (var i = 0; i < list.items.length; i++) {
        var box = document.getElementById(list.items[i].id);
        if (box) box.checked = false;
    }
    compareWrite({ sort: '', items: [] });
    redraw();
}

function compareGo() {
    var list = compareRead();
    if (list.items.length < 2) {
        alert(msg_cannot);
        return;
    }
    var names = [];
    for (var i = 0; i < list.items.length; i++) names.push(encodeURIComponent(list.items[i].name));
    location.href = compareUrl + (compareUrl.indexOf('?') < 0 ? '?' : '&') + 'sort=' +
        encodeURIComponent(list.sort) + '&items=' + names.join(',');
}

// Ticks the checkboxes of the chosen items and lists them in the panel with the two buttons.
function redraw() {
    var list = compareRead();
    var html = '';
    for (var i = 0; i < list.items.length; i++) {
        var box = document.getElementById(list.items[i].id);
        if (box) box.checked = true;
        html += '<div>' + list.items[i].name + '</div>';
    }
    var panel = panelId == '' ? null : document.getElementById(panelId);
    if (panel == null) return;
    html += '<input type="button" value="' + compareText + '" onclick="compareGo()" /> ';
    html += '<input type="button" value="' + compareClear + '" onclick="compareClearAll()" />';
    panel.innerHTML = html;
}
