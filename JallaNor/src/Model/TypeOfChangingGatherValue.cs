namespace JallaNor.Model
{
    /// <summary>
    /// The values are the tap parameters of the minus, edit and plus buttons.
    /// </summary>
    public enum TypeOfChangingGatherValue
    {
        Minus = -1,
        Edit = 0,
        Plus = 1
    }
}
