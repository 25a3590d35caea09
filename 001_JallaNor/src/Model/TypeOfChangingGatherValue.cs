namespace JallaNor.Model
{
    public enum TypeOfChangingGatherValue
    {
        Plus,
        Minus,
        Edit
    }
}
