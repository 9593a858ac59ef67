/*
 * Tests localization: descriptions taken from the current language file, storing the current
 * language, refusing bad files, bind collections and their design-time serialization, and the two
 * UI type editors. DesignerHost plays the designer's part so editors can be called directly.
 * Answering drives each dialog they open from the Idle event, handing the form to a test callback
 * that fills in its controls and closes it. Tests that change Language.CurrentLanguage set it back
 * to a default Language so later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.DataModel.Localization;
using GarteTo.DataModel.Localization.Design;
using Xunit;

namespace GarteTo.DataModel.Tests
{
	/// <summary>
	/// Name has a string in the sample file; Other points at a string the file lacks, so it falls
	/// back to its default text.
	/// </summary>
	public class Described
	{
		[LocalizableDescription("Properties", "Name", "Default name")]
		public string Name { get; set; }

		[LocalizableDescription("Properties", "Missing", "Default missing")]
		public string Other { get; set; }
	}

	/// <summary>The designer's side of an editor call: it shows the dialog it is handed.</summary>
	public class DesignerHost : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
	{
		/// <summary>
		/// The component being edited; the bindings editor takes default values from it, such as a
		/// label's text.
		/// </summary>
		public object Instance { get; set; }
		public int Changes;
		public IContainer Container { get { return null; } }
		public PropertyDescriptor PropertyDescriptor { get { return null; } }
		public bool OnComponentChanging() { return true; }
		/// <summary>
		/// Counts change notifications so a test can check that an edit reported exactly one.
		/// </summary>
		public void OnComponentChanged() { Changes++; }
		/// <summary>
		/// Only the editor service is offered; any other service request gets null.
		/// </summary>
		public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
		/// <summary>
		/// Shows the dialog modally, which runs the message loop that raises Idle for Answering.
		/// </summary>
		public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
		public void DropDownControl(Control control) { }
		public void CloseDropDown() { }
	}

	/// <summary>
	/// Shares the Dialogs collection with the licensing tests so their Idle handlers never overlap.
	/// </summary>
	[Collection("Dialogs")]
	public class LocalizationTests
	{
		/// <summary>
		/// CodeBase is a URI, so it is turned into a local path before taking the directory;
		/// English.xml is expected beside the test assembly.
		/// </summary>
		private static readonly string sample = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LocalizationTests).Assembly.CodeBase).LocalPath), "English.xml");

		/// <summary>Runs the call; each dialog it opens is handed to answer, which closes it.</summary>
		private static List<Form> Answering(Action<Form> answer, Action call)
		{
			List<Form> shown = new List<Form>();
			EventHandler idle = (sender, e) =>
			{
				// Forms already handed over are skipped, so a form still closing on a later Idle
				// is not answered twice.
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !shown.Contains(f));
				if (form != null)
				{
					shown.Add(form);
					// The answer must close the form, for example by setting DialogResult, or the
					// modal call never returns.
					answer(form);
				}
			};
			Application.Idle += idle;
			try
			{
				call();
			}
			finally
			{
				Application.Idle -= idle;
			}
			return shown;
		}

		private static T Find<T>(Form form, int index = 0) where T : Control
		{
			// Searches only the form's direct controls; index picks the nth of that type in
			// Controls order, and ElementAt throws if there are fewer.
			return form.Controls.OfType<T>().ElementAt(index);
		}

		private static string Description(string property)
		{
			return ((DescriptionAttribute)TypeDescriptor.GetProperties(typeof(Described))[property].Attributes[typeof(DescriptionAttribute)]).Description;
		}

		[Fact]
		public void DescriptionsFollowTheCurrentLanguage()
		{
			Language.CurrentLanguage = new Language(sample);
			Assert.Equal("The name of the object.", Description("Name"));
			Assert.Equal("Default missing", Description("Other"));

			Language.CurrentLanguage = new Language();
			Assert.Equal("Default name", Description("Name"));
		}

		[Fact]
		public void TheCurrentLanguageIsRememberedInTheRegistry()
		{
			Language.CurrentLanguage = new Language(sample);
			// Clears the cached language through reflection so the next read has to rebuild it
			// from the stored setting rather than return the cached object.
			typeof(Language).GetField("currentLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Assert.Equal(sample, Language.CurrentLanguage.FileName);
			// The arguments are formatted into the string found in the file, giving 3 objects in
			// dbo.
			Assert.Equal("3 objects in dbo.", Language.CurrentLanguage.GetString("Properties", "Count", "", 3, "dbo"));
			Language.CurrentLanguage = new Language();
		}

		[Fact]
		public void ABadFileFailsWithLocalizationException()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<strings><section/>");
			// An unclosed element wraps the XML parser's error; a well-formed but empty file and a
			// missing file are also refused.
			Assert.IsType<System.Xml.XmlException>(Assert.Throws<LocalizationException>(() => new Language(file)).InnerException);
			File.WriteAllText(file, "<strings/>");
			Assert.Throws<LocalizationException>(() => new Language(file));
			Assert.Throws<LocalizationException>(() => new Language(file + ".missing"));
		}

		[Fact]
		public void BindCollectionsKeepOneBindAPropertyAndRebuildThemselves()
		{
			LocalizationProvider provider = new LocalizationProvider { LocalizationFile = sample };
			LocalizationBindCollection binds = new LocalizationBindCollection(provider);
			LocalizationBind name = binds.Add(new LocalizationBind("Forms", "Title", "Text", "Form1"));
			// A second bind for the same property is refused, while assigning through the indexer
			// replaces the bind.
			Assert.Throws<ArgumentException>(() => binds.Add(new LocalizationBind("Properties", "Name", "Text", "x")));
			binds[0] = new LocalizationBind("Properties", "Name", "Text", "x");
			Assert.Equal("Name", binds.GetBindByPropertyName("Text").StringName);
			binds.Add(name = new LocalizationBind("Forms", "Title", "Caption", "Form1"));

			// The converter gives the InstanceDescriptor a designer would serialize to code;
			// invoking it must rebuild an equal bind.
			InstanceDescriptor bind = (InstanceDescriptor)TypeDescriptor.GetConverter(name).ConvertTo(name, typeof(InstanceDescriptor));
			LocalizationBind rebuilt = (LocalizationBind)bind.Invoke();
			Assert.Equal(new[] { "Forms", "Title", "Caption", "Form1" }, new[] { rebuilt.SectionName, rebuilt.StringName, rebuilt.ProperyName, rebuilt.DefaultValue });

			InstanceDescriptor collection = (InstanceDescriptor)TypeDescriptor.GetConverter(binds).ConvertTo(binds, typeof(InstanceDescriptor));
			LocalizationBindCollection copy = (LocalizationBindCollection)collection.Invoke();
			// The rebuilt collection keeps the same provider and the binds in their order.
			Assert.Same(provider, copy.Provider);
			Assert.Equal(new[] { "Text", "Caption" }, copy.Cast<LocalizationBind>().Select(b => b.ProperyName));
			// Removing a bind for a property the copy does not hold leaves both binds.
			copy.Remove(new LocalizationBind("Forms", "Title", "Tag", "Form1"));
			Assert.Equal(2, copy.Count);
		}

		[Fact]
		public void BindingsEditorOpensItsDialog()
		{
			LocalizationProvider provider = new LocalizationProvider { LocalizationFile = sample };
			LocalizationBindCollection binds = new LocalizationBindCollection(provider);
			UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetEditor(binds, typeof(UITypeEditor));
			DesignerHost host = new DesignerHost { Instance = new Label { Text = "Customers" } };
			Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));

			object result = null;
			Answering(form =>
			{
				// Picks property Text, section Forms and string Title, then clicks the first
				// button so the bind is added.
				Find<ListBox>(form, 0).SelectedItem = "Text";
				Find<ComboBox>(form).SelectedItem = "Forms";
				Find<ListBox>(form, 1).SelectedItem = "Title";
				Find<Button>(form).PerformClick();
				form.DialogResult = DialogResult.OK;
			}, () => result = editor.EditValue(host, host, binds));
			// On OK the editor returns a new collection holding the bind, takes its default value
			// from the label's text, reports one change and leaves the original empty.
			LocalizationBind bind = ((LocalizationBindCollection)result).GetBindByPropertyName("Text");
			Assert.Equal("Forms.Title.Customers", bind.SectionName + "." + bind.StringName + "." + bind.DefaultValue);
			Assert.Equal(1, host.Changes);
			Assert.Empty(binds);

			// Cancel shows one dialog and returns the original collection unchanged.
			Assert.Single(Answering(form => form.DialogResult = DialogResult.Cancel, () => result = editor.EditValue(host, host, binds)));
			Assert.Same(binds, result);

			// With no localization file a dialog still opens, and closing it returns the original
			// collection.
			provider.LocalizationFile = null;
			Assert.Single(Answering(form => form.Close(), () => result = editor.EditValue(host, host, binds)));
			Assert.Same(binds, result);
		}

		[Fact]
		public void KeyEditorOpensItsDialog()
		{
			LocalizationKeyEditor editor = new LocalizationKeyEditor();
			DesignerHost host = new DesignerHost { Instance = new object() };
			object result = null;
			Answering(form =>
			{
				Find<TextBox>(form).Text = "Forms.Title";
				form.DialogResult = DialogResult.OK;
			}, () => result = editor.EditValue(host, host, "old"));
			Assert.Equal("Forms.Title", result);
			Answering(form => form.DialogResult = DialogResult.Cancel, () => result = editor.EditValue(host, host, "old"));
			Assert.Equal("old", result);
			// With no context the value is returned as is; no answering handler is installed, so a
			// dialog here would block the test.
			Assert.Equal("old", editor.EditValue(null, host, "old"));
		}
	}
}
