<%@ Page Language="C#" %>
<%@ Import Namespace="RalraRa.Net" %>
<script runat="server">
	// One line for an item of Form: a text value, a file, or the items of a repeated name.
	string Describe(object item)
	{
		SaFile f = item as SaFile;
		SaMultiSelectCollection c = item as SaMultiSelectCollection;
		if (f != null)
			return f.ShortFilename + " (" + f.ContentType + ", " + f.TotalBytes + " bytes) saved as " + f.ServerName;
		if (c != null)
		{
			string s = "";
			foreach (object o in c)
				s += "[" + Describe(o) + "] ";
			return s;
		}
		return item.ToString();
	}
</script>
<html><body>
<% if (Request.HttpMethod != "POST") { %>
<form method="post" enctype="multipart/form-data">
	<p>Title <input type="text" name="title"></p>
	<p>Document <input type="file" name="doc"></p>
	<p>Pictures <input type="file" name="pics"> <input type="file" name="pics"></p>
	<p><input type="submit" value="Upload"></p>
</form>
<% } else {
	using (FileUp upl = new FileUp(Context))
	{
		upl.Path = Server.MapPath("uploads");
		upl.SaveRecursive();
		foreach (string name in upl.Form)
			Response.Write(Server.HtmlEncode(name + ": " + Describe(upl.Form[name])) + "<br>\n");
	}
} %>
</body></html>
