// 引用了而尚无类型的 Meta 命名空间
namespace Meta.Data.Config { }
namespace Meta.Data.Member { }
namespace Meta.Common { }
