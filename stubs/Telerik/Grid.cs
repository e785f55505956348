// Stand-in for Telerik.Web.Mvc's grid types (not the real product): the grid's request and its JSON answer.
using System;
using System.Collections;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
	public class GridCommand
	{
		public int Page { get; set; } = 1;
		public int PageSize { get; set; } = 100;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class GridActionAttribute : ActionFilterAttribute
	{
		public bool EnableCustomBinding { get; set; }
	}

	public class GridModel<T>
	{
		public IEnumerable Data { get; set; }
		public int Total { get; set; }
	}
}
