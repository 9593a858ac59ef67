/*
 * Lets the user bind writable string properties of a component to strings of the provider's
 * localization file. The constructor builds a new LocalizationBindCollection from the provider and
 * the given bindings, and loads that file into a Language. The left list shows the properties, the
 * combo box shows the file's sections, and picking a section fills the right list through
 * FillStrings. Bind edits the new collection, which callers read through Collection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GarteTo.DataModel.Localization.Design
{
	/// <summary>
	/// Binds the string properties of a component to strings of the provider's localization file.
	/// </summary>
	internal class LocalizationBindingCollectionEditorForm : Form
	{
		private readonly LocalizationBindCollection collection;
		private readonly object instance;
		private readonly Language language;
		private readonly ListBox properties = new ListBox();
		private readonly ComboBox sections = new ComboBox();
		private readonly ListBox strings = new ListBox();

		public LocalizationBindingCollectionEditorForm(LocalizationBindCollection collection, object instance)
		{
			// Bind edits this new collection; the collection passed in is not touched by this
			// form.
			this.collection = new LocalizationBindCollection(collection.Provider, collection);
			this.instance = instance;
			// If the file cannot be loaded, the Language constructor wraps the error in a
			// LocalizationException, so the form is not created.
			language = new Language(collection.Provider.LocalizationFile);

			Text = "Localization bindings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 300);

			properties.SetBounds(12, 12, 190, 240);
			// Only properties of type string that are not read-only are offered.
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(instance))
				if (property.PropertyType == typeof(string) && !property.IsReadOnly)
					properties.Items.Add(property.Name);
			Controls.Add(properties);

			sections.DropDownStyle = ComboBoxStyle.DropDownList;
			sections.SetBounds(218, 12, 190, 21);
			foreach (string section in language.SectionNames)
				sections.Items.Add(section);
			// The string list is filled only when the selected section changes. Until then it
			// stays empty, and setting CurrentSection fills it through this handler.
			sections.SelectedIndexChanged += delegate { FillStrings(); };
			Controls.Add(sections);

			strings.SetBounds(218, 40, 190, 180);
			Controls.Add(strings);

			Button bind = new Button();
			bind.Text = "Bind";
			bind.SetBounds(218, 229, 75, 23);
			bind.Click += delegate { Bind(); };
			Controls.Add(bind);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(252, 265, 75, 23);
			Controls.Add(ok);
			AcceptButton = ok;

			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(333, 265, 75, 23);
			Controls.Add(cancel);
			CancelButton = cancel;
		}

		/// <summary>
		/// The section shown; an unknown section selects none.
		/// </summary>
		public string CurrentSection
		{
			// With nothing selected, SelectedItem is null, so the empty string is returned and
			// GetStringNames yields an empty list unless a section has an empty name.
			get { return sections.SelectedItem as string ?? string.Empty; }
			set { sections.SelectedItem = value; }
		}

		/// <summary>
		/// The edited copy of the bindings.
		/// </summary>
		public LocalizationBindCollection Collection
		{
			get { return collection; }
		}

		private void FillStrings()
		{
			strings.Items.Clear();
			foreach (string name in language.GetStringNames(CurrentSection))
				strings.Items.Add(name);
		}

		/// <summary>
		/// Binds the selected property to the selected string, replacing its former binding.
		/// </summary>
		private void Bind()
		{
			string propertyName = properties.SelectedItem as string;
			string stringName = strings.SelectedItem as string;
			// Bind does nothing unless both a property and a string are selected.
			if (propertyName == null || stringName == null)
				return;
			// The property's current value becomes the binding's default value; a null value gives
			// a null default.
			object value = TypeDescriptor.GetProperties(instance)[propertyName].GetValue(instance);
			LocalizationBind bind = new LocalizationBind(CurrentSection, stringName, propertyName, value as string);
			// A property keeps at most one binding: an existing one is replaced at its own index,
			// so the order of the list stays the same.
			LocalizationBind old = collection.GetBindByPropertyName(propertyName);
			if (old != null)
				collection[collection.IndexOf(old)] = bind;
			else
				collection.Add(bind);
		}
	}
}
