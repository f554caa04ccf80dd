/*
 * List view for settings that uses the RetainElement caching strategy for its cells.
 */
using Xamarin.Forms;

namespace BelsaFen
{
    public class SettingsListView : TappedSelectedCommandListView
    {
        public SettingsListView() : base(ListViewCachingStrategy.RetainElement)
        {
            
        }
    }
}
