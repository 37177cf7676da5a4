/*
 * Handles creation of new help desk instances. GET and the blank URI both return an empty
 * InstanceResource to serve as a form. POST passes the submitted data to CreateNewInstance. That
 * method checks the name, asks HelpDeskInstanceManager to create the instance and maps the
 * response either to validation errors or to an echo of the submitted data. Failures travel in
 * ExtendedResRep.Errors rather than as exceptions.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	using Renridor.ServiceDesk.Infrastructure.Domain;
	using Renridor.ServiceDesk.Infrastructure.Localization;
	using Renridor.ServiceDesk.Infrastructure.DataAccess;
	using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
	using Renridor.ServiceDesk.HelpDesk.Authorization;
	using Renridor.ServiceDesk.WebUserInterface.Instancing;

	using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

	/// <summary>
	/// InstanceResource HTTP method hander
	/// </summary>
	[Component()]
	[ResourceHandler(typeof(InstanceResourceURI))]
	public class InstanceResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static object CreateNewInstance(InstanceResource data)
		{
			// Only a null or empty name is caught here. Character rules are left to the instance
			// manager, which reports them as InvalidNameCharacters.
			if (string.IsNullOrEmpty(data.HelpDeskName.Value))
			{
				return new ExtendedResRep()
				{
					Errors = new string[] {
						new ValidationStringifier(
							"Please specify the desired Help Desk name. It may consist of a-z, 0-9. Spaces, dots (.) are not permitted.").Message,
					},
				};
			}

			HelpDeskInstanceManager instanceManager = IoC.Container.Resolve<HelpDeskInstanceManager>();

			string instanceDirrectory;
			// The same help desk name is passed as the first two arguments. Full name and email
			// come from the submitted form.
			CreateInstanceResponse result = instanceManager.CreateInstance(
				data.HelpDeskName.Value, data.HelpDeskName.Value, null,
				data.FullName.Value, data.Email.Value, null,
				out instanceDirrectory);

			// Only AlreadyExists and InvalidNameCharacters become errors. Every other response
			// value falls through to the success result below.
			switch (result)
			{
				case CreateInstanceResponse.AlreadyExists:
					return new ExtendedResRep()
					{
						Errors = new string[] { 
							new ValidationStringifier(
								"The specified Help Desk name already exists. Please choose a different name.").Message, 
						},
					};
				case CreateInstanceResponse.InvalidNameCharacters:
					return new ExtendedResRep()
					{
						Errors = new string[] {
							new ValidationStringifier(
								"The specified Help Desk name includes some characters that are not permitted. Please specify the name that includes only a-z, 0-9 or underscore.").Message,
						},
					};
			}

			// On success the submitted data is returned unchanged, wrapped in a representation
			// without errors.
			return new ExtendedResRep(data);
		}

		/// <summary>
		/// Return empty instance representation.
		/// </summary>
		[ResourceGetHandler]
		public object GetHandler()
		{
			return new InstanceResource();
		}

		/// <summary>
		/// Empty resource is retrieved via ’blank’ resource URI.
		/// </summary>
		/// <returns></returns>
		public override object GetEmptyResource()
		{
			return new InstanceResource();
		}

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="data">The data.</param>
		[ResourcePostHandler]
		public object PostHandler(InstanceResource data)
		{
			// The cast holds because every return path of CreateNewInstance builds an
			// ExtendedResRep.
			ExtendedResRep resultResp = (ExtendedResRep)CreateNewInstance(data);

			return resultResp;
		}
	} // InstanceResourceHandler
}
