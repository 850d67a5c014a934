/*
 * Maps short image names to icon paths through the ToSvgUri extension. The name is trimmed and
 * lowercased before matching, so ' Pen ' and 'pen' both give the edit icon path. Unmatched names
 * come back lowercased but not trimmed. Paths use '%20' for spaces in folder names, and several
 * names share one target.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Torravio.Framework
{
    public static class SvgImagesHelper
    {
        private static Dictionary<string, string> notfound;

        public static bool UseSVGImages = true;

        /// <summary>
        /// Null returns null before the switch; an empty or whitespace-only name matches no case
        /// and comes back as itself.
        /// </summary>
        public static string ToSvgUri(this string imagename)
        {
            if (imagename == null) return null;


          // Matching uses the trimmed, lowercased copy, while the default branch still works on
          // the original string.
          switch (imagename?.Trim().ToLower())
            {
                // Cases are compared against the lowercased name, so a label written with any
                // capital letter would never match.
                case "show":
                    return "icon%20builder/security_visibilityon";
                case "pen":
                    return "icon%20builder/actions_edit";
                case "hide":
                    return "icon%20builder/security_visibilityoff";
                case "high":
                    return "outlook%20inspired/highimportance";
                case "low":
                    return "outlook%20inspired/lowimportance";
                case "plus":
                    return "icon%20builder/actions_add";
                case "remove":
                    // A few targets, such as this one, are bare names with no folder prefix and
                    // keep their capitals.
                    return "Delete";
                case "openinviewmode":
                    return "Show";
                case "documentmap":
                    return "diagramicons/leftright";
                case "info":
                    return "icon%20builder/actions_info";
                case "bell":
                    return "icon%20builder/actions_bell";
                case "selectbycheckbox":
                    return "checkbox";
                case "mail":
                    return "outlook%20inspired/glyph_mail";
                case "publish":
                    return "spreadsheet/managequeries";
                case "eu":
                    return "business%20objects/bo_localization";
                case "download":
                    return "pdf%20viewer/next";
                case "technology":
                    return "scheduling/viewsettings";
                case "assignto":
                    // assignto and convert map to an empty string rather than falling through to
                    // the lowercased name.
                    return "";
                case "convert":
                    return "";
                case "announcement":
                    return "icon%20builder/shopping_promotion";
                case "home":
                    return "business%20objects/bo_address";
                case "lock":
                    return "outlook%20inspired/private";
                case "template":
                    return "snap/groupheader";
                case "apply":
                    return "diagramicons/applychanges";
                case "tag":
                    return "icon%20builder/actions_label";
                case "report":
                    return "business%20objects/bo_report";
                case "usergroup":
                    return "business%20objects/bo_department";
                case "viewonweb":
                    return "scheduling/timezones";
                case "phone":
                    return "business%20objects/bo_phone";
                // notes shares the apply icon; map and publicfix, technology and ide, and mail and
                // send likewise share targets.
                case "notes":
                    return "diagramicons/applychanges";
                case "employee":
                    return "business%20objects/bo_position";
                case "map":
                    return "dashboards/defaultmap";
                case "customer":
                    return "outlook%20inspired/customers";
                case "categories":
                    return "icon%20builder/business_calculator";
                case "role":
                    return "icon%20builder/business_businessman";
                case "publicfix":
                    return "dashboards/defaultmap";
                case "multiplepages":
                    return "dashboards/cards";
                case "contacts":
                    return "business%20objects/bo_contact";
                case "action":
                    return "TimeLineView";
                case "article":
                    return "business%20objects/bo_document";
                case "product":
                    return "outlook%20inspired/products";
                case "ide":
                    return "scheduling/viewsettings";
                case "project":
                    return "business%20objects/bo_project";
                case "send":
                    return "outlook%20inspired/glyph_mail";
                case "cart":
                    return "icon%20builder/shopping_shoppingcart";
                default:
                    // The check against limit is exact and case-sensitive on the untrimmed name:
                    // 'Refresh' comes back unchanged, while ' Refresh' becomes ' refresh'.
                    string[] limit = { "Refresh", "Add", "Report", "Home" };
                    if (limit.Contains(imagename)) return imagename;
                    return imagename?.ToLower();
            }


        }
    }
}
