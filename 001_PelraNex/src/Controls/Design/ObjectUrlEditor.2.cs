using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI.Design;
using System.Drawing.Design;

namespace PelraNex.Controls.Design
{
    /// <summary>
    /// <para>
    /// ObjectUrlEditor is a UI type editor that lets the designer pick a URL
    ///   for a property of a <see cref='BaseItem'/>.
    /// </para>
    /// </summary>
    public class ObjectUrlEditor : UITypeEditor
    {
        /// <summary>
        /// Caption shown on the URL builder dialog; subclasses override it along with Filter and
        /// Options.
        /// </summary>
        protected virtual string Caption { get { return "Select Image"; } }

        /// <summary>
        /// Dialog filter in the file dialog format: label and pattern pairs separated by '|'.
        /// </summary>
        protected virtual string Filter { get { return "Image Files (*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.wmf;*.png|All Files (*.*)|*.*"; } }

        protected virtual UrlBuilderOptions Options { get { return UrlBuilderOptions.None; } }

        /// <summary>
        ///  Gets the type of editing supported by <see cref='ObjectUrlEditor'/> editor.
        /// </summary>
        /// <returns>
        /// Returns a value indicating the system should use the Modal Dialog box.
        /// </returns>
        /// <remarks>
        /// Documentation for this member was copied from
        ///   <see cref='System.Drawing.Design.UITypeEditor.GetEditStyle'/>.
        /// </remarks>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the picked URL, or the original value when there is no editor service, no
        /// BaseItem or the dialog returns null, so cancelling never clears the property.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null)
                {
                    object compo = null;

                    if (context.Instance is BaseItem)
                    {
                        compo = context.Instance;
                    }
                    else if (context.Instance is object[])
                    {
                        object[] objs = (object[])context.Instance;

                        if (objs[0] is BaseItem)
                        {
                            compo = objs[0];
                        }
                    }

                    // BuildUrl takes an IComponent, so a BaseItem that is not one is left
                    // unchanged.
                    if ((compo != null) && (compo is System.ComponentModel.IComponent))
                    {
                        string url = UrlBuilder.BuildUrl((System.ComponentModel.IComponent)compo, null, (string)value, Caption, Filter, Options);
                        if (url != null)
                        {
                            value = url;
                        }
                    }
                }
            }

            return value;
        }
    }
}
