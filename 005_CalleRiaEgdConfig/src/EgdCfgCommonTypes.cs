using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
	/// <summary>Expresses the EGD configuration summary document.</summary>
	public interface IEgdConfigurationSummary : IStandardEgdXmlDocument, IHasConfigExtensions
	{
        /// <summary>
        /// Gets or sets the configuration time stamp.
        /// </summary>
        IEgdTimeSpec ConfigTime { get; set; }

        /// <summary>
        /// Returns the collection of EgdNodeSummary objects that provides access to nodes that reference the EGD XML documents.
        /// </summary>
		IEgdNodeSummaryCollection NodeSummaries { get; }

	}

	/// <summary>
	/// This interface represents the consumed data EGD XML Document.
	/// </summary>
    public interface IEgdConsumedData : IStandardEgdXmlDocument, IHasConfigExtensions
	{
		/// <summary><c>Consumer</c> property
		/// <para>Returns information about this consumer</para></summary>
		IEgdConsumer Consumer { get; }

		/// <summary>
		/// Returns the required producer that was requested by producer Id.
		/// </summary>
		/// <param name="producerId">producer Id of the desired producer</param>
		/// <returns>IEgdRequiredProducer object with the given producer Id</returns>
		IEgdRequiredProducer FindRequiredProducer(uint producerId);

		/// <summary>
		/// Returns the required producer that was requested by name.
		/// </summary>
		/// <param name="producerName">name of the desired producer</param>
		/// <returns>IEgdRequiredProducer object with the given name</returns>
		IEgdRequiredProducer FindRequiredProducer(string producerName);

		/// <summary>Determines whether to expose all variable names with prefix "ionet::"</summary>
		bool IoNetNameSpace { get; set; }

		/// <summary>Determines whether to expose all variable name with prefix "modbus::"</summary>
		bool ModbusNameSpace { get; set; }

		/// <summary>
		/// Sorts the exchanges in a consumer, and also sorts consumed symbols in an exchange by alphabetical name
		/// </summary>
		void SortDocument();

        /// <summary>
        /// Creates a copy of the consumer, with bindings removed from all the consumer data sources and corresponding consumer
        /// parameters that are bindable
        /// </summary>
        /// <returns>A new ConsumedData object that has its bindings removed for side-by-side comparison</returns>
        IEgdConsumedData CreateUnboundCopy();
	}

	/// <summary>
	/// Describes what a configuration server supports.
	/// </summary>
	public interface IConfigurationSupport : IHasConfigExtensions
	{
		/// <summary>
		/// Capability flags reported by a configuration server; Copy overwrites all four from
		/// source.
		/// </summary>
		bool SupportsZipContent { get; set; }
		bool SupportsMultipleProducerIds { get; set; }
		bool AcceptsPut { get; set; }
		bool AcceptsDelete { get; set; }
		void Copy(IConfigurationSupport source);
	}

	/// <summary>
	/// Compare returns whether two alarm classes have matching settings.
	/// </summary>
	public interface IEgdAlarmClass : IAlarmClass
	{
		bool Compare(IEgdAlarmClass alarmclass);
	}

	/// <summary>
	/// Classes are looked up and removed by name, so names are expected to be unique.
	/// </summary>
	public interface IEgdAlarmClasses : IEnumerable<IAlarmClass>
	{
		IEgdAlarmClass this[string name] { get; }
		IEgdAlarmClass Add(IEgdAlarmClass alarmClass);
		IEgdAlarmClass Add(string name);
		void Clear();
		bool Contains(string name);
		void Remove(string name);
		void Remove(IEgdAlarmClass alarmClass);
		int Count { get; }
		void Copy(IEgdAlarmClasses other);
		/// <summary>
		/// Colors are returned in the collection's own order.
		/// </summary>
		Color[] ColorsInOrder { get; }
		bool Compare(IEgdAlarmClasses alarmclasses);
		void ShiftMagentaColor();
	}

	public interface IEgdAlarmStateDefinition
	{
		string AlarmStateDefinitionName { get; set; }
		void SetAlarmParameterValues(AlarmParameter alrmParameter, IEgdAlarmStateDefinitionItem alarmStateDefData);
		/// <summary>
		/// One item per alarm parameter; SetAlarmParameterValues writes to that key.
		/// </summary>
		IDictionary<AlarmParameter, IEgdAlarmStateDefinitionItem> AlarmParameterDictionary { get; }
		void Clear();
	}

	public interface IEgdAlarmStateDefinitionItem
	{
		AlarmParameter AlarmParameterName { get; }
		string AlarmState { get; set; }
		string SecondAlarmState { get; set; }
		bool Compare(IEgdAlarmStateDefinitionItem item);
	}

	public interface IEgdAlarmStateDefinitionsList : ICollection<IEgdAlarmStateDefinition>
	{
		IEgdAlarmStateDefinition this[string name] { get; }
		IEgdAlarmStateDefinition Add(string name);
		void Remove(string name);
		bool Contains(string name);
		string[] AlarmStateDefinitionNames { get; }
		/// <summary>
		/// Fills this list from an IAlarmStateDefinitionsList.
		/// </summary>
		void Create(IAlarmStateDefinitionsList alarmStateDefList);
	}

	public interface IEgdConfigExtension
	{
		/// <summary>
		/// Company together with ExtensionCode identifies an extension, as Add(company,
		/// extensionCode) shows.
		/// </summary>
		string Company { get; set; }
		string ExtensionCode { get; set; }
		string InnerXml { get; set; }
		void Copy(IEgdConfigExtension other);
		IEgdConfigInnerXml AddInnerXml();
		/// <summary>
		/// Rebuilds InnerXml from the elements added through AddInnerXml.
		/// </summary>
		void UpdateInnerXmlString();
	}

	public interface IEgdConfigExtensionCollection
	{
		IEgdConfigExtension Add(string company, string extensionCode);
		IEgdConfigExtension Add(IEgdConfigExtension extension);
		int Count { get; }
		void Clear();
		void CopyTo(IEgdConfigExtension[] array, int index);
		void Copy(IEgdConfigExtensionCollection other);
		IEnumerator GetEnumerator();
		void Remove(IEgdConfigExtension extension);
		IEgdConfigExtension[] ToArray();
	}

	public interface IEgdConfigInnerElement
	{
		string Name { get; set; }
		void AddAttribute(string attributeName, string attributeValue);
	}

	public interface IEgdConfigInnerXml
	{
		/// <summary>
		/// Each element can then receive attributes by name and value.
		/// </summary>
		IEgdConfigInnerElement AddElement(string elementName);
	}
}
