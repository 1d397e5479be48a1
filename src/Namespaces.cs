// Namespaces that files of the first commit import without using anything from them.
namespace ElviLor.Web.Extensions { }
namespace ElviLor.Web.Interfaces { }
namespace ElviLor.Utils { }
namespace ElviLor.ViewModel.Attributes { }
