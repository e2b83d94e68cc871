/*
 * Holds security settings for connecting to a certificate authority server: a certificate and its
 * type, a user or application name, and a map from controller IP address to security device ID.
 * The CA server's fully qualified name is split on dots to derive an issuer name from the first
 * label and a domain name from the rest. Lookups by IP return an empty string when no mapping
 * exists.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace QuataTro.Automation
{
  public class CyberSecurityInfo : ICyberSecurityInfo
  {
    #region private fields

    private X509CertificateType _X509CertificateType;
    private X509Certificate2 _X509Certificate;
    private string _CAServerFullName = "";
    private string _CAServerIpAddress = "";
    private string _UserOrApplicationName = "";
    private Dictionary<string, string> _IPAdderssToSecurityDeviceId = new Dictionary<string, string>();

    #endregion private fields

    public CyberSecurityInfo()
    {
    }

    /// <summary>
    /// Copies another instance, and a null source leaves the defaults in place. The dictionary is
    /// copied into a new one so later edits don't reach the source, but the certificate object is
    /// shared by reference.
    /// </summary>
    public CyberSecurityInfo(CyberSecurityInfo info)
    {
      if (info == null)
        return;

      _CAServerFullName = info._CAServerFullName;
      _CAServerIpAddress = info._CAServerIpAddress;
      _IPAdderssToSecurityDeviceId = new Dictionary<string, string>(info._IPAdderssToSecurityDeviceId);
      _UserOrApplicationName = info.UserOrApplicationName;
      _X509Certificate = info._X509Certificate;
      _X509CertificateType = info._X509CertificateType;
    }

    public CyberSecurityInfo(string CAserverffullname,
      string CAserveripaddress)
    {
      _CAServerFullName = CAserverffullname;
      _CAServerIpAddress = CAserveripaddress;
    }

    public X509CertificateType X509CertificateType
    {
      get { return _X509CertificateType; }
      set { _X509CertificateType = value; }
    }

    public X509Certificate2 X509Certificate
    {
      get { return _X509Certificate; }
      set { _X509Certificate = value; }
    }

    /// <summary>
    /// The setter replaces the whole map, so a copy made earlier through the copy constructor keeps
    /// its own dictionary.
    /// </summary>
    public Dictionary<string, string> IPAdderssToSecurityDeviceId
    {
      get { return _IPAdderssToSecurityDeviceId; }
      set { _IPAdderssToSecurityDeviceId = value; }
    }

    public virtual string DomainName
    {
      get
      {
        return GetDomainName(_CAServerFullName);
      }
    }

    public virtual string IssuerName
    {
      get
      {
        return GetIssuerName(_CAServerFullName);
      }
    }

    public virtual string UserOrApplicationName 
    { 
      get
      {
        return _UserOrApplicationName;
      }
      set
      { _UserOrApplicationName = value; }
    }

    #region protected methods

    /// <summary>
    /// Drops the first dot-separated label and rejoins the rest, so "a.b.c" returns "b.c". A name
    /// that is empty or has no dot gives an empty string.
    /// </summary>
    protected string GetDomainName(string caServerFullName)
    {
      string domainName = "";
      if (caServerFullName.Length < 1)
        return "";
      string[] parts = caServerFullName.Split('.');
      if (parts.Length < 2)
        return "";

      for (int indx = 1; indx < parts.Length; indx++)
      {
        if (indx == 1)
        {
          domainName += parts[indx];
        }
        else
        {
          domainName += "." + parts[indx];
        }
      }

      return domainName;
    }

    /// <summary>
    /// Returns the first label, "a" for "a.b.c", with the same empty-string cases as GetDomainName.
    /// </summary>
    protected string GetIssuerName(string caServerFullName)
    {
      string issuerName = "";

      if (caServerFullName.Length < 1)
        return "";
      string[] parts = caServerFullName.Split('.');
      if (parts.Length < 2)
        return "";
      issuerName = parts[0];

      return issuerName;
    }
    #endregion protected methods

    #region public methods

    public virtual string GetControllerName(string ControllerIP)
    {
      if (_IPAdderssToSecurityDeviceId.ContainsKey(ControllerIP))
        return _IPAdderssToSecurityDeviceId[ControllerIP];
      else
        return "";
    }

    #endregion public methods

  }
}
