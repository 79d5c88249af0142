/*
 * Sync installs a process-wide certificate validation callback and then queries the public
 * worksheet feed for a spreadsheet ID. It passes any non-empty feed to Worksheet.Parse, which
 * builds Sheet objects and hands them to the subclass. Every failure, including an empty feed, is
 * caught and logged, so Sync never throws to its caller.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace ZenroVex.Gdd
{
    public class InsecureSecurityCertificatePolicy
    {
        /// <summary>
        /// A certificate is accepted only when the framework reports no SSL policy errors.
        /// </summary>
        public static bool Validator(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            return policyErrors == SslPolicyErrors.None;
        }

        public static void Apply()
        {
            // This replaces the callback for every HTTPS connection in the process, not just the
            // spreadsheet query.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
        }
    }

    public class API
    {
        const string ServiceName = "GameDesignData";
        const string WorksheetQuery = "https://spreadsheets.google.com/feeds/worksheets/{0}/public/full";

        public static void Sync(Worksheet worksheet)
        {
            InsecureSecurityCertificatePolicy.Apply();

            var service = new SpreadsheetsService(ServiceName);
            try
            {
                // The spreadsheet ID is placed into the public feed URL, so the sheet has to be
                // published to the web for the query to return any entries.
                var query = new WorksheetQuery(string.Format(WorksheetQuery, worksheet.spreadsheetId));
                var feed = service.Query(query);
                // An empty feed is turned into an exception so that the catch below logs it
                // together with the other failures.
                if (feed.Entries.Count > 0)
                    worksheet.Parse(feed);
                else
                    throw new UnityException("Please check if spreadsheet is published to web and its ID is OK");
            }
            catch (Exception e)
            {
                Debug.Log("Failed to sync with google data: " + e);
            }
        }
    }
}
