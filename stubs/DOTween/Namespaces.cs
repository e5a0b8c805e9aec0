namespace DG.Tweening { } namespace DG.Tweening.Core { }
