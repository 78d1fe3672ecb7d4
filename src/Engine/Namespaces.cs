// Some files import these namespaces with `using` but name nothing in them; an empty declaration makes them exist.
namespace Engine.Storage { }
namespace Engine.Media { }
namespace Engine.Input { }
namespace Engine.GUI { }
namespace Engine.Audio { }
namespace E { }
