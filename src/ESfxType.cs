public enum ESfxType
{
    sfx_Win,
    sfx_Lose,
    sfx_Combo,
    sfx_Destruction,
    sfx_Move,
    sfx_Godmode
}
