<%@ Application Codebehind="Global.asax.cs" Inherits="PDAWcf.Global" Language="C#" %>
