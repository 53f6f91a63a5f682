// Stand-in for wz_tooltip.js, the third-party tooltip script that HelpIcon embeds (no registry
// serves it). Only what HelpIcon uses: an element whose onmouseover is "return escape('text')"
// shows the text in a box beside the pointer while the pointer is over it.
(function () {
    var tip = null;

    function box() {
        if (tip == null) {
            tip = document.createElement('div');
            tip.style.cssText = 'position:absolute;visibility:hidden;z-index:1000;padding:2px 4px;' +
                'border:1px solid #808080;background:#ffffe1;font:12px sans-serif';
            document.body.appendChild(tip);
        }
        return tip;
    }

    function move(e) {
        e = e || window.event;
        var doc = document.documentElement, body = document.body;
        box().style.left = (e.clientX + (doc.scrollLeft || body.scrollLeft) + 12) + 'px';
        box().style.top = (e.clientY + (doc.scrollTop || body.scrollTop) + 12) + 'px';
    }

    function hook(el) {
        var show = el.onmouseover;
        el.onmouseover = function (e) {
            var text = show.call(el, e);
            if (typeof text != 'string' || text == '') return;
            box().innerHTML = unescape(text);
            move(e);
            box().style.visibility = 'visible';
        };
        var out = el.onmouseout;
        el.onmouseout = function (e) {
            box().style.visibility = 'hidden';
            if (out) return out.call(el, e);
        };
        var over = el.onmousemove;
        el.onmousemove = function (e) {
            move(e);
            if (over) return over.call(el, e);
        };
    }

    var all = document.getElementsByTagName('*');
    for (var i = 0; i < all.length; i++) {
        var attr = all[i].getAttribute('onmouseover');
        if (attr && attr.indexOf('escape(') >= 0) hook(all[i]);
    }
})();
