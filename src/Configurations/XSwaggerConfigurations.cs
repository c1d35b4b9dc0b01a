/*
 * Settings for Swagger documentation: title, version, description, terms link, optional contact
 * and licence, and a dictionary of default values. Strings start empty and Version starts as V1.0.
 * Contact, License and DefaultValues start null, so readers must check them. XSwaggerDefaultValues
 * wraps the same kind of dictionary on its own.
 */
using System;
using System.Collections.Generic;

namespace xCommons.Configurations
{
    public class XSwaggerConfiguration
    {
        public string Title { get; set; } = "";
        public string Version { get; set; } = "V1.0";
        public string Description { get; set; } = "";
        public string TermsOfServiceUrl { get; set; } = "";
        public XSwaggerContact Contact { get; set; } = null;
        public XSwaggerLicence License { get; set; } = null;
        public Dictionary<string, string> DefaultValues { get; set; } = null;
    }
    public class XSwaggerContact
    { public string Name { get; set; } public string Email { get; set; } public string Url { get; set; } }
    public class XSwaggerLicence
    { public string Name { get; set; } public string Url { get; set; } }
    public class XSwaggerDefaultValues
    {
        public Dictionary<string, string> Values { get; set; }
    }
}
