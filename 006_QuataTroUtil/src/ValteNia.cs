namespace QuataTro.Util
{
    using System.Diagnostics;

    /// <summary>
    /// Implements the <see cref="ValteNia"/> trace switch. If there is no switch setting input into the configuration file, the switch level will be off.
    /// </summary>
    [DebuggerDisplay("QuataTro.Util.ValteNia Level={Level}")]
    public class ValteNia : Switch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValteNia"/> class.
        /// </summary>
        /// <param name="displayName">Name used when referring to switch</param>
        /// <param name="description">Description of what the switch does</param>
        public ValteNia(string displayName, string description)
            : base(displayName, description)
        {
        }

        /// <summary>
        /// Called when the switch setting changes, to set the cached value in this class
        /// </summary>
        override protected void OnSwitchSettingChanged()
        {
            // A value read from the config file may be outside the Off to Verbose range, so it is
            // passed through SetSwitchSetting to clamp it. Assigning SwitchSetting there calls
            // this method again. The second pass finds the value already in range and stops at the
            // equality check.
            this.SetSwitchSetting(this.SwitchSetting);
            base.OnSwitchSettingChanged();
        }

        /// <summary>
        /// Gets or sets the <see cref="Level">Trace level</see> for this switch.
        /// </summary>
        /// <value>
        /// A <see cref="TraceLevel"/> that represents the Level for this switch.  The default is <see cref="TraceLevel"/>.
        /// </value>
        public TraceLevel Level
        {
            // The cast is unchecked. It stays within the enum only because every write goes
            // through SetSwitchSetting's clamp.
            get { return (TraceLevel)SwitchSetting; }
            set { SetSwitchSetting((int)value); }
        }

        /// <summary>
        /// Returns whether the instance was configured in the used config file.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch was configured in a config file; otherwise, <c>false</c>.
        /// </value>
        public bool HasSwitchSettingConfiguredInAppConfig
        {
            get
            {
                // Zero is read as "not configured". A stored value of 0 cannot be told apart from
                // a missing config entry, even if the level was set on purpose.
                return SwitchSetting != 0;
            }
        }

        /// <summary>
        /// Sets the level of the switch, limiting the value to the valid range.
        /// </summary>
        /// <param name="value">Switch Level setting</param>
        public void SetSwitchSetting(int value)
        {
            // Out-of-range input is clamped, not rejected. For example, -3 becomes Off and 99
            // becomes Verbose.
            if (value < (int)TraceLevel.Off)
            {
                value = (int)TraceLevel.Off;
            }
            if (value > (int)TraceLevel.Verbose)
            {
                value = (int)TraceLevel.Verbose;
            }
            // This early return ends the re-entry from OnSwitchSettingChanged. Without it, every
            // assignment would call the handler again.
            if (value == this.SwitchSetting)
            {
                return;   // Value has not changed and will not update cached value
            }

            this.SwitchSetting = value;
        }

        /// <summary>
        /// Trace in error mode
        /// and also all the previous modes.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch trace is set to TraceLevel.Error or higher; otherwise <c>false</c>.
        /// </value>
        public bool TraceError
        {
            // These checks assume the TraceLevel values rise with verbosity, so each level also
            // enables the ones below it. Reordering the enum would break them.
            get { return SwitchSetting >= (int)TraceLevel.Error; }
        }

        /// <summary>
        /// Trace in warning mode
        /// and also all the previous modes.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch trace is set to TraceLevel.Warning or higher; otherwise <c>false</c>.
        /// </value>
        public bool TraceWarning
        {
            get { return SwitchSetting >= (int)TraceLevel.Warning; }
        }

        /// <summary>
        /// Trace in information mode
        /// and also all the previous modes.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch trace is set to TraceLevel.Info or higher; otherwise <c>false</c>.
        /// </value>
        public bool TraceInfo
        {
            get { return SwitchSetting >= (int)TraceLevel.Info; }
        }

        /// <summary>
        /// Trace in verbose mode
        /// and also all the previous modes.
        /// </summary>
        /// <value>
        /// <c>true</c> if the switch trace is set to TraceLevel.Verbose; otherwise <c>false</c>.
        /// </value>
        public bool TraceVerbose
        {
            get { return SwitchSetting >= (int)TraceLevel.Verbose; }
        }
    }
}
