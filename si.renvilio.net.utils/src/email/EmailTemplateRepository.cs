/*
 * Produces HTML email bodies by looking up a template for an EmailTemplateEnum value and
 * substituting parameters. The enum overload of BuildFromTemplate gets the template string from
 * GetTemplate, and the string overload then replaces each [%code%] placeholder with that
 * parameter's value, turning line breaks into HTML breaks.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace si.renvilio.net.utils.email {
    public static class EmailTemplateRepository {

        /// <summary>
        /// Only HTML_BASIC has a case; any other value returns an empty string, which then builds
        /// an empty body.
        /// </summary>
        public static string GetTemplate( EmailTemplateEnum emailTemplate ) {

            switch( emailTemplate ) {
                case EmailTemplateEnum.HTML_BASIC: {
                    return( HTML_BASIC() );
                }
            }
            return( string.Empty );
        }

        public static string BuildFromTemplate( EmailTemplateEnum templateEnum, List<_EmailParameterModel> parameters ) {
            string template = GetTemplate( templateEnum );
            return( BuildFromTemplate( template, parameters ) );

        }

        /// <summary>
        /// Parameters are applied in list order, and each replaces every occurrence of its
        /// placeholder. A later parameter with the same code finds nothing left to replace,
        /// placeholders without a parameter stay in the text, and values are inserted as raw HTML.
        /// Example: code TITLE with value a\nb puts a&lt;/br&gt;b in both [%TITLE%] places.
        /// </summary>
        public static string BuildFromTemplate( string template, List<_EmailParameterModel> parameters ) {
            foreach( _EmailParameterModel parameter in parameters ) {
                // \r\n is replaced before \n so a Windows line break becomes one break rather than
                // two; by the time of the Environment.NewLine pass, no such break is left.
                string content = parameter.value.Replace( "\r\n", "</br>" );
                content = content.Replace( "\n", "</br>" );
                content = content.Replace( Environment.NewLine, "</br>" );
                template = template.Replace( "[%" + parameter.code + "%]", content );
            }

            return( template );
        }

        #region TEMPLATES
        #region HTML_BASIC
        /// <summary>
        /// Builds the only built-in template, which uses [%TITLE%] twice, as the page title and the
        /// heading, and [%CONTENT%] once; these are the codes the parameters should use.
        /// </summary>
        private static string HTML_BASIC() {
            StringBuilder buffer = new StringBuilder();
            buffer.Append( "<!DOCTYPE html> " );
            buffer.Append( "<html lang=\"si\"> " );
            buffer.Append( "<head> " );
            buffer.Append( "<title>[%TITLE%]</title> " );
            buffer.Append( "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /> " );
            buffer.Append( "<meta name=\"viewport\" content=\"width=device-width\" /> " );
            buffer.Append( "<style> " );
            buffer.Append( " body { " );
            buffer.Append( "     background-color: #f0e0e0; " );
            buffer.Append( "     color: #202020; " );
            buffer.Append( " } " );
            buffer.Append( "</style> " );
            buffer.Append( "</head> " );
            buffer.Append( "<body> " );
            buffer.Append( " <table class=\"body\" style=\"width: 100% !important; border-spacing: 0px; border-collapse: collapse;\"> " );
            buffer.Append( "     <tbody> " );
            buffer.Append( "         <tr> " );
            buffer.Append( "             <td style=\"width: 25px;\"></td> " );
            buffer.Append( "             <td><strong>[%TITLE%]</strong></td> " );
            buffer.Append( "             <td style=\"width: 25px;\"></td> " );
            buffer.Append( "         </tr> " );
            buffer.Append( "         <tr> " );
            buffer.Append( "             <td style=\"width: 25px;\"></td> " );
            buffer.Append( "             <td>[%CONTENT%]</td> " );
            buffer.Append( "             <td style=\"width: 25px;\"></td> " );
            buffer.Append( "         </tr> " );
            buffer.Append( "     </tbody> " );
            buffer.Append( " </table> " );
            buffer.Append( "</body> " );
            buffer.Append( "</html>" );
            return( buffer.ToString() );
        }
        #endregion
        #endregion
    }
}
