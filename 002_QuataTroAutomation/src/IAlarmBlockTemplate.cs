/*
 * A named template holds a list of sub-variable-to-alias pairs and attributes; the template list
 * adds templates by name and saves or reopens the whole set.
 */
using System.Collections.Generic;

namespace QuataTro.Automation
{
	public interface IAlarmBlockTemplate
	{
		string Name { get; set; }
		string Description { get; set; }
		IAlarmBlockTemplateAliasList AliasList { get; }
		IAttributeList Attributes { get; }
	}

	public interface IAlarmBlockTemplateAlias
	{
		string SubVariable { get; set; }
		string Alias { get; set; }
	}

	public interface IAlarmBlockTemplateAliasList : IList<IAlarmBlockTemplateAlias>
	{
	}

	public interface IAlarmBlockTemplateList : IList<IAlarmBlockTemplate>
	{
		void Save();
		void Open();
		IAlarmBlockTemplate Add(string templateName);
	}
}
