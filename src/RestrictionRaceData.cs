using System;

/// <summary>
/// Progressable race that only some cars may enter; subclasses say which in IsCarValid.
/// </summary>
[Serializable]
public abstract class RestrictionRaceData : ProgressableRaceData
{
}
