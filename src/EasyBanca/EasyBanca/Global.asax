<%@ Application Inherits="EasyBanca.MvcApplication" %>
