using System;
using Belmera.Common.Banking.Events;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.LevelStrategy.Data;
using Belmera.Utils.Singleton;
using UnityEngine;
using Object = UnityEngine.Object;

public enum Achievements{
    UI_achiv_chapter1 = 1, UI_achiv_chapter2, UI_achiv_chapter3, UI_achiv_chapter4,
    UI_achiv_chapter5, UI_achiv_chapter6, UI_achiv_chapter7, UI_achiv_looting1, UI_achiv_looting5,
    UI_achiv_looting9, UI_achiv_looting12, UI_achiv_gooddeeds, UI_achiv_hob, UI_achiv_gizborn
}
