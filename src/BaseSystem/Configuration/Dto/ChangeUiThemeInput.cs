/*
 * Theme name to switch to, required and at most 32 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace WePlatform.BaseSystem.Configuration.Dto
{
    public class ChangeUiThemeInput
    {
        [Required]
        [StringLength(32)]
        public string Theme { get; set; }
    }
}
