/*
 * Wraps a resource object together with arrays of errors and messages, and turns them into one
 * JSON object for the web client. The constructors set the resource and can add a single error
 * taken from a label, a string or a validation summary. Serialize first serializes the resource.
 * It then adds extra members by inserting text just before the last closing brace. Errors and
 * Messages go in first. The resource's own labels follow when it implements IResourceLabels, and
 * the shared common labels always go in last.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Core.Json;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class ExtendedResRep
    {
        object _resource;
        object extendingObject;
        /// <summary>
        /// These start as empty arrays rather than null, so Serialize writes [] for them when no
        /// errors or messages were set.
        /// </summary>
        string[] _errors = new string[0];
        string[] _messages = new string[0];
        string extendingObjectName = string.Empty;

        public ExtendedResRep()
        {
        }

        public ExtendedResRep(object resource)
        {
            _resource = resource;
        }

        /// <summary>
        /// Each error constructor replaces Errors with a one-element array that holds the message
        /// text of the label, the string or the stringifier.
        /// </summary>
        public ExtendedResRep(object resource, ILabel errorLabel)
        {
            _resource = resource;
            this.Errors = new string[] { errorLabel.ToString() };
        }

        public ExtendedResRep(object resource, string error)
        {
            _resource = resource;
            this.Errors = new string[] { error };
        }

        public ExtendedResRep(object resource, ValidationStringifier validationStringifier)
        {
            _resource = resource;
            this.Errors = new string[] { validationStringifier.Message };
        }

        public object Resource
        {
            get { return _resource; }
            set { _resource = value; }
        }

        public string[] Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }

        public string[] Errors
        {
            get { return _errors; }
            set { _errors = value; }
        }

        public object ExtendingObject
        {
            get { return extendingObject; }
            set { extendingObject = value; }
        }

        public string ExtendingObjectName
        {
            get { return extendingObjectName; }
            set { extendingObjectName = value; }
        }

        public string Serialize()
        {
            string ssLabels = string.Empty;
            if (_resource is IResourceLabels)
            {
                IResourceLabels resourceLabels = _resource as IResourceLabels;
                ssLabels = resourceLabels.SSLabels;

                // The labels are cleared so they are left out of the serialized resource body and
                // added once under Labels instead. The resource still holds the empty value after
                // Serialize returns.
                resourceLabels.SSLabels = string.Empty;
            }

            string resourceJson = string.Empty;
            if (_resource == null)
            {
                resourceJson = "{}";
            }
            else
            {
                resourceJson = JsonConvert.SerializeObject(_resource);
            }

            string jsonErrors = JsonConvert.SerializeObject(Errors);
            string jsonMessages = JsonConvert.SerializeObject(Messages);
            int lastIndex = resourceJson.LastIndexOf("}");

            if (lastIndex != -1)
            {
                // Example: a resource that serializes to {"A":1}, with one error "e" and no
                // messages, gets ,"Errors":["e"],"Messages":[] inserted before its brace, giving
                // {"A":1,"Errors":["e"],"Messages":[]}. A null resource starts as {} and gets no
                // leading comma.
                string extraInformation = "\"Errors\":" + jsonErrors + ",\"Messages\":" + jsonMessages;
                if (resourceJson != "{}") extraInformation = "," + extraInformation;

                // Insert errors and messages if there are any
                resourceJson = resourceJson.Insert(lastIndex, extraInformation);

                // Be sure to insert the labels as the LAST item
                if (_resource is IResourceLabels)
                {
                    lastIndex = resourceJson.LastIndexOf("}");
                    // ssLabels is inserted as raw JSON text, without quotes, after Errors and
                    // Messages.
                    resourceJson = resourceJson.Insert(lastIndex, ",\"Labels\":" + ssLabels);
                }
            }

			// Common labels are appended last, and only when a closing brace is found.
			string commonLabelJson = LanguageLabelsContainer.GetJsonText(typeof(CommonLabels));

			// Get the index of where we should add new information
			lastIndex = resourceJson.LastIndexOf("}");
			// Go on, add the text and return
			if (lastIndex != -1)
				resourceJson = resourceJson.Insert(lastIndex, ",\"LabelsCommon\":" + commonLabelJson);

            return resourceJson;
        }
    }
}
