<%@ Page Language="C#" AutoEventWireup="true" Inherits="ForgotPwd" %>
<%@ Register Assembly="netTradingDS" Namespace="FTWebControl" TagPrefix="ft" %>
<!-- #include file="../ForgotPwdForm.inc" -->
