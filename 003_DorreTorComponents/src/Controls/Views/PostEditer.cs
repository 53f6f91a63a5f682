/*
 * Template container for posting. It creates a PostData, installs it as the DataHandler, and
 * exposes its Mode, so setting Mode on the container changes the handler's mode.
 */
using PelraNex.Controls.Template;
using PelraNex.Controls;
using PelraNex;

namespace DorreTor.Components.Controls.Views
{
	public class PostEditer : TemplateContainer
	{
        private PostData post;

        public PostEditer()            
        {
            post = new PostData();
            DataHandler = post;
            Header.Text="帖子";
        }

        public PostMode Mode
        {
            get
            {
                return post.Mode;
            }
            set
            {
                post.Mode = value;
            }
        }
    }
}
