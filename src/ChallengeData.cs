using UnityEngine;

/// <summary>
/// One daily challenge. Its results are saved per Id in PlayerPrefs; the *Before values hold them as
/// they were at the last Refresh.
/// </summary>
public class ChallengeData
{
    public int Id;
    public int StageId;
    public float ClearSecond;
    public int SmoothCount;
    public Vector3 StarPosition;

    public bool IsPlayed { get { return Load("Played"); } set { Save("Played", value); } }
    public bool IsStarOK { get { return Load("Star"); } set { Save("Star", value); } }
    public bool IsSecondOK { get { return Load("Second"); } set { Save("Second", value); } }
    public bool IsSmoothOK { get { return Load("Smooth"); } set { Save("Smooth", value); } }

    public bool IsStarOKBefore { get; private set; }
    public bool IsSecondOKBefore { get; private set; }
    public bool IsSmoothOKBefore { get; private set; }

    public bool IsComplete { get { return IsStarOK && IsSecondOK && IsSmoothOK; } }

    public void Refresh()
    {
        IsStarOKBefore = IsStarOK;
        IsSecondOKBefore = IsSecondOK;
        IsSmoothOKBefore = IsSmoothOK;
    }

    bool Load(string name)
    {
        return PlayerPrefs.GetInt("Challenge" + Id + name, 0) == 1;
    }

    void Save(string name, bool value)
    {
        PlayerPrefs.SetInt("Challenge" + Id + name, value ? 1 : 0);
    }
}
