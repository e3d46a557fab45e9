/*
 * Holds an image's info, name and extension as three plain, unvalidated strings.
 */
namespace WePlatform.BaseSystem.Settings.Dto
{
    public class ImageDto
    {
        public string ImageInfo { get; set; }
        public string ImageName { get; set; }
        public string ImageExt { get; set; }
    }
}
