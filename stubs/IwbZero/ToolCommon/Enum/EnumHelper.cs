// Stand-in for the maker's framework (IwbZero), written from its callers: an enum member's number.
namespace IwbZero.ToolCommon.Enum
{
    public static class EnumHelper
    {
        public static int ToInt(this System.Enum value) => System.Convert.ToInt32(value);
    }
}
