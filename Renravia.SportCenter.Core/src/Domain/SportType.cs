/*
 * SportType is a sport's id, name and icon URL.
 */
namespace Renravia.SportCenter.Domain
{
    public class SportType
    {
        public int id { get; set; }
        public string name { get; set; }
        public string icon_url { get; set; }
    }
}
