/*
 * An editor that invalidates its measure on each text change, so layout recomputes its size.
 */
namespace BelsaFen
{
	public class ExpandableEditor: PlaceholderEditor
	{
		public ExpandableEditor()
		{
			this.TextChanged += (sender, e) => 
			{
				this.InvalidateMeasure();
			};
		}
	}
}
