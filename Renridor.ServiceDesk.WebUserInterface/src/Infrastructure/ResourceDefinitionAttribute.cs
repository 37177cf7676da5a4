/*
 * Attribute pairing a template string with four independent flags for POST, GET, PUT and DELETE;
 * every value is fixed by the constructor and only readable afterwards.
 */
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
	public class ResourceDefinitionAttribute : Attribute
	{
		/// <summary>
		/// No value is checked here: a null template, or all four flags false, is stored exactly as
		/// given.
		/// </summary>
		public ResourceDefinitionAttribute(String template, Boolean allowPost, Boolean allowGet, Boolean allowPut, Boolean allowDelete)
		{
			_template = template;
			_allowPost = allowPost;
			_allowGet = allowGet;
			_allowPut = allowPut;
			_allowDelete = allowDelete;
		}

		private readonly String _template;
	    public String Template
	    {
	        get { return _template; }
	    }

		private readonly Boolean _allowPost;
		public Boolean AllowPost
		{
			get { return _allowPost; }
		}

		private readonly Boolean _allowGet;
		public Boolean AllowGet
		{
			get { return _allowGet; }
		}

		private readonly Boolean _allowPut;
		public Boolean AllowPut
		{
			get { return _allowPut; }
		}

		private readonly Boolean _allowDelete;
		public Boolean AllowDelete
		{
			get { return _allowDelete; }
		}
	}
}
