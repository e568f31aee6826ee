<%@ Application Inherits="Lanravia.Global" Language="C#" %>
