/*
 * Declares the callback signatures for connection, CSV error, error context, progress and health
 * notifications, plus a handler that returns a live-variable source for a pack given its name,
 * number and address.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace QuataTro.Automation
{
	public delegate void ConnectionEvent(object sender, ConnectionEventData eventData);

	public delegate void ConnectionWarningEvent(object sender, string message, CancelEventArgs ea);

	public delegate void CsvErrorHandler(object sender, CsvErrorEventArgs e);

	public delegate void ErrorContextEventHandler(object sender, ErrorContextEventArgs args);

	public delegate void FFBuildProgressTextChangedHandler(object sender, EventArgs args);

	public delegate IDiagnosticModuleInfoLiveVar GetLiveVariableSourceHandler(string packFullName, int packNumber, IPAddress packIpAddress);

	public delegate void HealthChangedEventHandler(object sender, bool newHealthValue);
}
