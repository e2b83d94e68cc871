using System;
using EgdCfgClientLibrary;
using QuataTro.Automation;

namespace CalleRia.EgdConfig
{
    /// <summary>
    /// EGDCFG Client Library: Egd Validation Result
    /// </summary>
    /// <remarks>
    /// <p>
    /// Provides information about a validation result of an EGD producer or variable.
    /// The result is an warning or an error with an optional message the caller may display.
    /// </p>
    /// <h4>Error result</h4>
    /// <p>
    /// If the IsWarning property is false, which is always the case if this is an error result,
    /// at least one of the mechanical and/or semantic validations did fail; further
    /// processing or application is not possible because the configuration is illegal.
    /// </p>
    /// <h4>Warning result</h4>
    /// <p>
    /// If the IsWarning property is true, mechanical and semantic validation passed,
    /// and the IP is fully functional. A warning result indicates that a certain
    /// criterium could cause problems while the configuration software is trying to run the CIMP smoothly.
    /// </p>
    /// </remarks>
    /// <seealso cref="EgdCfgClientLibrary.IEgdValidationResult" />
    public class EgdValidationResult : ConfigStatus, IEgdValidationResult, IEgdValidationResultDotNet
    {
        #region Fields (6)
        protected string m_Message;
        protected uint m_ProducerId;
        protected String m_VariableName;
        protected IEgdConsumedVar m_ConsumedVar;
        protected bool m_ValidationWarning;
        protected uint m_ExchangeId;
        #endregion Fields

        #region Constructors (7)

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// Internal use only.
        /// </summary>
        public EgdValidationResult()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// Copy
        /// </summary>
        /// <param name="other">The other.</param>
        public EgdValidationResult(IEgdValidationResult other)
            : this()
        {
            // Copy takes the status part from the source first, and the fields below are then set
            // from the interface so that any result type can be copied.
            Copy(other);
            // The consumed variable can only be read from a concrete EgdValidationResult, because
            // the interface exposes no such member; for other sources it stays null while
            // VariableName is still copied.
            var x = other as EgdValidationResult;
            if (x != null)
            {
                this.m_ConsumedVar = x.m_ConsumedVar;
            }
            this.m_Message = other.Message;
            this.m_ProducerId = other.ProducerId;
            this.m_VariableName = other.VariableName;
            this.m_ValidationWarning = other.IsWarning;
            this.m_ExchangeId = other.ExchangeId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// Warning
        /// </summary>
        /// <param name="warning">if set to <c>true</c> [warning].</param>
        public EgdValidationResult(bool warning)
            : this()
        {
            m_ValidationWarning = warning;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// Warning with code
        /// </summary>
        /// <param name="warning">if set to <c>true</c> [warning].</param>
        /// <param name="code">The code.</param>
        public EgdValidationResult(bool warning, ConfigStatusCode code)
            : base(code)
        {
            m_ValidationWarning = warning;
        }

        /// <summary>
        /// The message is stored as given; a null message leaves Message falling back to DebugMsg
        /// and then to an empty string.
        /// </summary>
        public EgdValidationResult(bool warning, string message)
            : this(warning)
        {
            m_Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// </summary>
        /// <param name="code">The code.</param>
        public EgdValidationResult(ConfigStatusCode code)
            : base(code)
        {
        }

        /// <summary>
        /// This constructor leaves IsWarning false and the status at its base default, so the
        /// result counts as an error.
        /// </summary>
        public EgdValidationResult(string message)
        {
            m_Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EgdValidationResult" /> class.
        /// </summary>
        /// <param name="producerId">The producer id.</param>
        /// <param name="consumedVar">The consumed var.</param>
        protected EgdValidationResult(uint producerId, IEgdConsumedVar consumedVar)
        {
            m_ProducerId = producerId;
            // The name is taken once at construction; a later rename of the variable does not
            // update VariableName.
            m_VariableName = consumedVar.Name;
            m_ConsumedVar = consumedVar;
        }

        #endregion Constructors

        #region Properties (6)

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
	    public string Message
	    {
	        // The message never comes back null: an explicit message wins, otherwise DebugMsg from
	        // the status is used, otherwise an empty string.
	        get { return m_Message ?? (DebugMsg ?? string.Empty); }
	        set { m_Message = value; }
	    }

        /// <summary>
        /// Gets the producer identifier. 
        /// </summary>
        /// <value>ID of the producer.</value>
        public uint ProducerId
        {
            get { return this.m_ProducerId; }
            set { this.m_ProducerId = value; }
        }

        /// <summary>
        /// Gets the consumed variable.
        /// </summary>
        /// <value>The consumed variable.</value>
        public IEgdConsumedVar ConsumedVariable
        {
            get { return this.m_ConsumedVar; }
            set
            {
                this.m_ConsumedVar = value;
                // Assigning a variable keeps VariableName in step with it, and clearing the
                // variable also clears the name, so a name set earlier through VariableName is
                // lost.
                if (this.m_ConsumedVar != null)
                {
                    this.m_VariableName = this.m_ConsumedVar.Name;
                    return;
                }
                this.m_VariableName = null;
            }
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <value>Name of the associated variable.</value>
        public string VariableName
        {
            get { return this.m_VariableName; }
            set { this.m_VariableName = value;}
        }

        /// <summary>
        /// Gets the identifier of the exchange.
        /// </summary>
        /// <value>Exchange the error occured at.</value>
        public uint ExchangeId
        {
            get { return m_ExchangeId; }
            set { m_ExchangeId = value; }
        }
        
        /// <summary>
        /// True if validation resulted in an acceptable configuration, but a certain criterium could cause problems.
        /// </summary>
        /// <value><c>true</c> if this instance is warning; otherwise, <c>false</c>.</value>
        public bool IsWarning 
        {
            get { return this.m_ValidationWarning; }
            set { m_ValidationWarning = value; }
        }
        #endregion Properties

        #region Methods (3)

        // Internal use only.
        /// <summary>
        /// Creates the error.
        /// </summary>
        /// <param name="format">The message format.</param>
        /// <param name="producerId">The producer identifier.</param>
        /// <param name="parmslist">The format parameters.</param>
        /// <returns>EgdValidationResult.</returns>
        public static EgdValidationResult CreateError(string format, uint producerId, params object[] parmslist)
        {
            // A null or empty format is rejected before anything is built, so no result is made
            // for a message that is missing.
            GEException.CheckForNullOrEmptyArgument(format, "format");

            var result = new EgdValidationResult();
            try
            {
                // string.Format throws when the format refers to more arguments than parmslist
                // holds, for example "{1}" with one argument; the exception is rethrown unchanged
                // and no result is returned.
                result.Message = string.Format(format, parmslist);
                result.ProducerId = producerId;
                // An error result is always marked non-warning, even though the new instance would
                // already default to false.
                result.m_ValidationWarning = false;
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Creates the warning.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="producerId">The producer identifier.</param>
        /// <param name="parmslist">The parmslist.</param>
        /// <returns>EgdValidationResult.</returns>
        public static EgdValidationResult CreateWarning(string format, uint producerId, params object[] parmslist)
        {
            GEException.CheckForNullOrEmptyArgument(format, "format");

            var result = new EgdValidationResult();
            try
            {
                // A warning is built the same way as an error and differs only in the flag set
                // below.
                result.Message = string.Format(format, parmslist);
                result.ProducerId = producerId;
                result.m_ValidationWarning = true;
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        // Internal Use Only.
        public static EgdValidationResult CreateFromStatus(bool warning, IConfigStatus other, uint producerId)
        {
            var result = new EgdValidationResult();
            // Copy takes the status from other before ProducerId and the warning flag are set, so
            // those two values come from the arguments rather than from other.
            result.Copy(other);
            result.ProducerId = producerId;
            // The warning flag is taken from the caller and is not worked out from the copied
            // status code.
            result.m_ValidationWarning = warning;
            return result;
        }
        #endregion Methods
    }

}
