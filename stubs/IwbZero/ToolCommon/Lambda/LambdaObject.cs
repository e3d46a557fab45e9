// Stand-in for the maker's framework (IwbZero), written from its callers: one filter condition and its enums.
namespace IwbZero.ToolCommon.Lambda
{
    /// <summary>One condition: property FieldName compared by ExpType with FieldValue, which is read as FieldType.</summary>
    public class LambdaObject
    {
        public string FieldName { get; set; }
        public LambdaFieldType FieldType { get; set; }
        public object FieldValue { get; set; }
        public LambdaExpType ExpType { get; set; }
    }

    /// <summary>How the value is read before it is converted to the property's type.</summary>
    public enum LambdaFieldType
    {
        String = 0,
        Int = 1,
        Long = 2,
        Decimal = 3,
        Double = 4,
        DateTime = 5,
        Bool = 6
    }

    /// <summary>The comparison. Contains, StartsWith and EndsWith on a property that is not text compare for equality.</summary>
    public enum LambdaExpType
    {
        Contains = 0,
        Equal = 1,
        NotEqual = 2,
        StartsWith = 3,
        EndsWith = 4,
        Greater = 5,
        GreaterOrEqual = 6,
        Less = 7,
        LessOrEqual = 8
    }
}
