/*
 * Pairs one form element with one response, each kept as a key and value so both dictionary keys
 * travel with them.
 */
using System.Collections.Generic;
using BraraNor.Model.Collect.Elements;
using BraraNor.Model.Collect.Responses;

namespace BraraNor.Model.Collect
{
    public class ElementResponsePair
    {
        public KeyValuePair<string, FormElement> Element { get; set; }
        public KeyValuePair<string, IFormResponse> Response { get; set; }
    }
}
