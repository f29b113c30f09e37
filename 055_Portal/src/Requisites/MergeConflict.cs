/*
 * One requisite whose primary and secondary values differ in a merge.
 */
namespace Portal.Requisites
{
	public class MergeConflict
	{
		public string RequisiteName { get; set; }
		public string PrimaryValue { get; set; }
		public string SecondaryValue { get; set; }
	}
}
