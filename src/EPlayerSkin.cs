public enum EPlayerSkin
{
    Ball,
    Cube
}
