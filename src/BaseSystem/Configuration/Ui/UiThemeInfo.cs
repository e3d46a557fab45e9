/*
 * Immutable pairing of a theme name with its CSS class, fixed at construction.
 */
namespace WePlatform.BaseSystem.Configuration.Ui
{
    public class UiThemeInfo
    {
        public string Name { get; }

        public string CssClass { get; }

        public UiThemeInfo(string name, string cssClass)
        {
            Name = name;
            CssClass = cssClass;
        }
    }
}
