/*
 * Groups identity details (domain, issuer, user or application name) with an X.509 certificate and
 * its type, plus a controller-name lookup by IP string.
 */
using System.Security.Cryptography.X509Certificates;

namespace QuataTro.Automation
{
    public interface ICyberSecurityInfo
    {
        string DomainName{ get;}
        string IssuerName { get; }
        string UserOrApplicationName { get; set; }
        string GetControllerName(string ControllerIP);
        X509Certificate2 X509Certificate { get; set; }
        X509CertificateType X509CertificateType { get; set; }
    }
}
