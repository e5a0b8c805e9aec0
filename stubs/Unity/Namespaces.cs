namespace UnityEngine { }
namespace UnityEngine.UI { }
namespace UnityEngine.EventSystems { }
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Events { }
namespace UnityEngine.Serialization { }
namespace TMPro { }
