/*
 * Compares whether a node should be present, as computed by the inherited formula, with the
 * presence state supplied by the caller. A mismatch is recorded as an error on the data node.
 */
namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Проверка наличия узла
	/// </summary>
	public class PresenceFormula : CheckableFormula
	{
		private readonly PresenceState actualPresenceState;
		private readonly string nodeDescription;
		private readonly bool checkRedundant;

		public PresenceFormula(Storage.Schema.SchemaTreeNode schemaTreeNode, PresenceState actual, bool checkRedundant)
			: base(schemaTreeNode)
		{
			actualPresenceState = actual;
			// The schema node passed in is the formula's own node, so the description is taken
			// from the parent it is attached to.
			nodeDescription = schemaTreeNode.Parent.Description;
			this.checkRedundant = checkRedundant;
		}

		protected override void InternalCheck(DataTreeNode dataTreeNode, object calculatedValue)
		{
			var calculatedPresence = (PresenceState)calculatedValue;
			// No check is made when either state is Possible, or when the formula gives Redundant
			// and redundant checking is off.
			if (actualPresenceState == PresenceState.Possible
				|| calculatedPresence == PresenceState.Possible
				|| (calculatedPresence == PresenceState.Redundant && !checkRedundant))
				return;
			if (calculatedPresence != actualPresenceState)
			{
				var errorMessage = formulaDescription;
				// Without a formula description, the default message depends on the computed
				// state. Actual means a required element is missing, and any other state means the
				// element must be absent.
				if (errorMessage == "")
				{
					if (calculatedPresence == PresenceState.Actual)
						errorMessage = "Отсутствует обязательный реквизит, показатель или раздел '" + nodeDescription + "'";
					else
						errorMessage = "Реквизит, показатель или раздел '" + nodeDescription + "' должен отсутствовать";
				}
				AddError(dataTreeNode, errorMessage);
			}
		}
	}
}
