// 引用了而没有类型的命名空间
namespace Meta.Data.Config { }
namespace Meta.Data.Member { }
namespace Meta.Common { }
namespace PelraNex.Data { }
namespace PelraNex.Editors { }
namespace PelraNex.Render { }
namespace PelraNex.Mail { }
namespace PelraNex.Controls.CF { }
namespace PelraNex.Controls.Commands { }
