/// <summary>
/// How a route piece walks from its anchor cell; NodeControl.GetEmptyNode switches on these.
/// </summary>
public enum Rules
{
    Up,
    Down,
    Right,
    Left,
    Vertical,
    Horizontal,
    Vertical_Right_Left,
    Vertical_Left_Right,
    Horizontal_Up_Down,
    Horizontal_Down_Up,
    Up_Left,
    Up_Right,
    Down_Left,
    Down_Right,
    Left_Up,
    Left_Down,
    Right_Up,
    Right_Down,
    Up_Left_Right,
    Down_Left_Right,
    Right_Up_Down,
    Left_Up_Down
}
