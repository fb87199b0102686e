/*
 * Holds a personal word entry from GetPersonalWords; DeletePersonalWord takes its Id to remove it.
 */
using System;

namespace Mobile3.ViewModels
{
    public class PersonalWordViewModel
    {
        public DateTime CreatedDateTime { get; set; }
        public int Id { get; set; }
        public string Word { get; set; }
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
    }
}
