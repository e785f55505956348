<%@ Application Codebehind="Global.asax.cs" Inherits="Renravia.SportCenter.Example.MvcApplication" Language="C#" %>
