/// <summary>
/// eMoveRotate is 3, the sum of eOnlyMove and eOnlyRotate; eNone is the default.
/// </summary>
public enum EJoyType
{
    eNone = 0,
    eOnlyMove = 1,
    eOnlyRotate = 2,
    eMoveRotate = 3,
}
