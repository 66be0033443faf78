/*
 * Configures a share that uses a mailto template with one body placeholder.
 */
namespace ScreenSnapr
{
    class EmailShareIntent : ShareIntent
    {
        public EmailShareIntent()
            : base("mailto:?body={0}", "Your link is ready to be emailed!")
        {
        }
    }
}
