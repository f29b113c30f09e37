/*
 * Gathers report properties by walking a data tree and evaluating the property formulas declared
 * on each node's schema entry. Nodes are visited parent first, then children in list order.
 * Because the collection keeps the first value per name, a property computed earlier in that order
 * wins over later ones. A separate extension method fills NumKorr from a correction-number node.
 */
using System;

using TelnoVik.LIT.DOM.Helpers;

namespace TelnoVik.LIT.DOM
{
	public static class PropertiesCollector
	{
		public static void AddCorrectionNumberForSpirt(this PropertiesCollection properties, DataTreeNode dataTreeNode)
		{
			// Searches the whole document for the correction-number node.
			var correctionNumber = dataTreeNode.GetSingleNode(@"//Номер_корректировки").Return(treeNode => treeNode.Value);
			// Assigning through the indexer replaces the value. It happens only when NumKorr is
			// still null or empty and a non-empty number was found.
			if (string.IsNullOrEmpty(properties["NumKorr"]) && !string.IsNullOrEmpty(correctionNumber))
				properties["NumKorr"] = correctionNumber;
		}

		public static PropertiesCollection GetProperties(DataTreeNode dataTreeNode)
		{
			var properties = new PropertiesCollection();
			RecursiveCollectProperties(dataTreeNode, properties);
			return properties;
		}

		private static void RecursiveCollectProperties(DataTreeNode dataTreeNode, PropertiesCollection properties)
		{
			CollectProperties(dataTreeNode, properties);
			dataTreeNode.GetNodeList("*").ForEach(child => RecursiveCollectProperties(child, properties));
		}

		private static void CollectProperties(DataTreeNode dataTreeNode, PropertiesCollection properties)
		{
			foreach (var propertySchemaTreeNode in dataTreeNode.CorrespondingSchemaTreeNode.GetNodeList("property"))
				CalculateProperty(dataTreeNode, propertySchemaTreeNode, properties);
		}

		private static void CalculateProperty(DataTreeNode dataTreeNode, Storage.Schema.SchemaTreeNode propertySchemaTreeNode,
											  PropertiesCollection properties)
		{
			var formula = propertySchemaTreeNode.GetAttribute("formula");
			var errorLevel = ErrorLevel.Error;
			var errorLevelAttribute = propertySchemaTreeNode.GetAttribute("error_level");
			// Errors use the Error level unless the property sets error_level.
			if (errorLevelAttribute != "")
				errorLevel = ErrorLevel.Parse(errorLevelAttribute);
			var calculator = dataTreeNode.DataTree.Calculator;
			try
			{
				// The formula is evaluated with the current node as context and the tree's
				// settings.
				var r = calculator.Calculate(dataTreeNode, null, dataTreeNode.DataTree.Settings, formula);
				properties.Add(propertySchemaTreeNode.GetAttribute("name"), r.Return(res => res.ToString()));
			}
			catch (Exception e)
			{
				// A failing formula adds an error to the node and skips only this property, and
				// collection goes on with the rest.
				dataTreeNode.AddError("Ошибка при сборе информации об отчете: " + e.Message, errorLevel);
			}
		}
	}
}
