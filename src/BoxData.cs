/*
 * Tracks one box's unlock state and two progress counters, and stores them in PlayerPrefs under
 * keys prefixed with the box name. The constructor marks Free boxes unlocked and loads saved state
 * for every other condition. Callers set the counters with SetData, call Unlock to test the
 * condition, and call Save to write the result.
 */
using UnityEngine;
public class BoxData
{
    public float CurUnlockNum1 { get; set; }
    public float CurUnlockNum2 { get; set; }
    public bool IsUnlock { get; set; }
    public int Id { get; set; }
    public string BoxName { get; set; }
    public UnlockCondition Condition { get; set; }
    public float Progress
    {
        get
        {
            // Float division of the first counter by the target, e.g. 3 of 5 gives 0.6; it is not
            // clamped, so it can pass 1, and a target of 0 gives infinity or NaN rather than an
            // exception.
            return CurUnlockNum1 / UnlockMaxNum;
        }
    }
    public int UnlockMaxNum { get; set; }
    public string UnlockITC { get; set; }
    public BoxData(int id, string boxName, UnlockCondition unlockCondition, string unlockITC, int unlockMaxNum)
    {
        this.Id = id;
        this.BoxName = boxName;
        this.Condition = unlockCondition;
        this.UnlockITC = unlockITC;
        this.UnlockMaxNum = unlockMaxNum;
        // Free boxes skip Load, so any stored counters for them are never read.
        if (unlockCondition != UnlockCondition.Free)
        {
            Load();
        }
        else
        {
            IsUnlock = true;
        }
    }
    public void SetData(float value1, float value2)
    {
        CurUnlockNum1 = value1;
        CurUnlockNum2 = value2;
    }
    public void Unlock()
    {
        // An unlocked box stays unlocked; its counters are not checked again.
        if (IsUnlock)
        {
            return;
        }
        switch (Condition)
        {
            case UnlockCondition.Free:
                IsUnlock = true;
                break;
            case UnlockCondition.ConsecutiveLoginDay:
            case UnlockCondition.KillKing:
            case UnlockCondition.SurvivalTime:
            case UnlockCondition.CoverMap:
            case UnlockCondition.KillNum:
            case UnlockCondition.ReviveNum:
                if (CurUnlockNum1 >= UnlockMaxNum)
                {
                    IsUnlock = true;
                }
                break;
            case UnlockCondition.CoverMapZeroKill:
                // Needs the target reached and the second counter exactly zero, e.g. 5 of 5 with a
                // second counter of 1 stays locked.
                if (CurUnlockNum1 >= UnlockMaxNum && CurUnlockNum2 == 0)
                {
                    IsUnlock = true;
                }
                break;
        }
    }
    public void Save()
    {
        // Keys come only from BoxName, so two boxes with the same name read and write the same
        // saved values.
        PlayerPrefs.SetFloat(BoxName + "CurUnlockNum1", CurUnlockNum1);
        PlayerPrefs.SetFloat(BoxName + "CurUnlockNum2", CurUnlockNum2);
        PlayerPrefs.SetInt(BoxName + "IsUnlock", IsUnlock ? 1 : 0);
    }
    public void Load()
    {
        CurUnlockNum1 = PlayerPrefs.GetFloat(BoxName + "CurUnlockNum1", 0);
        CurUnlockNum2 = PlayerPrefs.GetFloat(BoxName + "CurUnlockNum2", 0);
        IsUnlock = PlayerPrefs.GetInt(BoxName + "IsUnlock", 0) > 0;
    }
}
