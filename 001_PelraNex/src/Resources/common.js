// PelraNex common client script, added to the page head by HtmlHeader (JavaScript="true").
// Scripts of the controls call removeNode on elements (LinkageList drops the lower lists);
// browsers other than old Internet Explorer lack it, so it is given here.
if (typeof Element != 'undefined' && !Element.prototype.removeNode) {
    Element.prototype.removeNode = function (deep) {
        if (this.parentNode) this.parentNode.removeChild(this);
        return this;
    };
}
