/*
 * Builds one text message from validation or authentication outcomes so it can be returned to a
 * client. The constructors start with the "validation failed" label, or with an authentication
 * label, and append one line per violation ending in CR LF. Message HTML-encodes the stored text
 * each time it is read, and ToStringArray wraps that result in a one-element array.
 */
using System.Xml.Serialization;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
  public class ValidationStringifier
  {
    private string _message;

    public ValidationStringifier() { }

    public ValidationStringifier(ConstraintViolation constraintViolation)
    {
      _message = ValidationResultLabels.ValidationFailed + "\r\n";
      _message += constraintViolation.ReadableRepresentation + "\r\n";
    }

    public ValidationStringifier(ValidationResult result)
    {
      _message = ValidationResultLabels.ValidationFailed + "\r\n";

      foreach (var constraintViolation in result.Errors)
      {
        _message += constraintViolation.ReadableRepresentation + "\r\n";
      }
    }
    
    public ValidationStringifier(ValidationResult result, ValidationResult result2)
    {
      _message = ValidationResultLabels.ValidationFailed + "\r\n";

      foreach (var constraintViolation in result.Errors)
      {
        _message += constraintViolation.ReadableRepresentation + "\r\n";
      }

      foreach (var constraintViolation in result2.Errors)
      {
        _message += constraintViolation.ReadableRepresentation + "\r\n";
      }
    }

    /// <summary>
    /// Unlike the other constructors, this one puts no line break between the label and the
    /// supplied message.
    /// </summary>
    public ValidationStringifier(string message)
    {
      _message = ValidationResultLabels.ValidationFailed + message + "\r\n";
    }

    public ValidationStringifier(AuthenticationResult authenticationResult)
    {
      _message = AuthenticationLabels.GetLabel(authenticationResult) + "\r\n";
    }

    /// <summary>
    /// The setter stores text raw; encoding happens on every get, so an assigned value is returned
    /// encoded.
    /// </summary>
    public string Message
    {
      get { return HtmlTagConverter.HtmlEncode(_message); }
      set { _message = value; }
    }

    public string[] ToStringArray()
    {
      var result = new string[1];
      result[0] = Message;
      return result;
    }
  }
}
