/*
 * Re-exposes the Controls HtmlMeta under this namespace, and declares enums for meta tag kinds and
 * for the choice between name and http-equiv.
 */
namespace PelraNex.Controls.MasterPages{
	public class HtmlMeta : PelraNex.Controls.HtmlMeta{
	}

	public enum AddMetaStyle{
		Generator = 0,
		KEYWords = 1,
		DEscription = 2,
		Author = 3,
		Robots = 4,
		Content_Type = 101,
		Refresh = 102,
		Expires = 103,
		Pragma = 104,
		Set_Cookie = 105,
		Pics_label = 106,
		Windows_Target = 107,
		Page_Enter = 108,
		Page_Exit = 109
	}

	public enum MetaType{
		Name,HttpEquiv
	}
}
