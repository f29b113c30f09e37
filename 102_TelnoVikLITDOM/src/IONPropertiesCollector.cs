/*
 * Builds the property set for a request document from fixed paths below the tree's root, whichever
 * node is passed in. When the СлЧаст/ИдПол/НО node is absent, the collection comes back empty.
 */
namespace TelnoVik.LIT.DOM
{
	public class IONPropertiesCollector
	{
		public PropertiesCollection GetProperties(DataTreeNode dataTreeNode)
		{
			var result = new PropertiesCollection();
			if (dataTreeNode.DataTree.RootNode.GetSingleNode("СлЧаст/ИдПол/НО") == null)
			{
				return result;
			}
			DataTreeNode fileNode = dataTreeNode.DataTree.RootNode;
			result.Add("AccountDescription", "ИОН запрос за " + GetYear(fileNode)  + " год");
			result.Add("FormName", "ИОН запрос");
			result.Add("IDPol", fileNode.GetSingleNode("СлЧаст/ИдПол/НО").Value);
			result.Add("INN", GetINN(fileNode));
			result.Add("KPP", GetKPP(fileNode));
			result.Add("TypeInf", "ЗАПРОСИНФУСЛ");
			return result;
		}

		/// <summary>
		/// The ЮЛ value wins when both branches exist; when neither exists, INN is an empty string.
		/// </summary>
		private string GetINN(DataTreeNode root)
		{
			var node = root.GetSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ЮЛ/ИННЮЛ");
			if(node != null)
				return node.Value;
			// An individual's ИНН is read from the ФЛ branch under the element name ИННФЛ.
			node = root.GetSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ФЛ/ИННФЛ");
			return node != null ? node.Value : string.Empty;
		}

		private string GetKPP(DataTreeNode root)
		{
			var node = root.GetSingleNode("СлЧаст/ОтпрФайл/ИдОтпр/ЮЛ/КПП");
			return node != null ? node.Value : string.Empty;
		}

		/// <summary>
		/// A missing ГодЗапр node leaves a blank where the year goes in AccountDescription.
		/// </summary>
		private string GetYear(DataTreeNode root)
		{
			var node = root.GetSingleNode("ИнфЧаст/ГодЗапр");
			return node != null ? node.Value : string.Empty;
		}
	}
}
