/*
 * Wraps a dictionary of reference lists keyed by category name and gives one getter per category.
 * Each getter looks up its fixed key and returns the stored list, or a new empty list when the key
 * is absent, so callers need no check for a missing category. The dictionary is kept by reference,
 * so later changes the caller makes to it show through these getters.
 */
using DorraVex.Core.Data.DTO.MortgageRequest.Fill;
using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.MortgageRequest.Fill
{
    public class MortgageDirectoryEntity
    {
        /// <summary>
        /// Lookup keys, one per category; they must match the keys the supplied dictionary was
        /// built with, or the matching getter returns an empty list.
        /// </summary>
        private const string TargetConst = "target";
        private const string ReturnMethodConst = "return_method";
        private const string EmploymentConst = "employment";
        private const string EducationTypeConst = "education_type";
        private const string SexConst = "sex";
        private const string FamilyStatusConst = "family_status";
        private const string FieldActivityConst = "field_activity";
        private const string TypeDocumentConst = "type_doc";
        
        /// <summary>
        /// Held by reference, not copied; a null dictionary makes every getter throw on the
        /// ContainsKey call.
        /// </summary>
        private IDictionary<string, IReadOnlyList<DirectoryDto>> _dictionary;

        public MortgageDirectoryEntity(IDictionary<string, IReadOnlyList<DirectoryDto>> dictionary)
        {
            _dictionary = dictionary;
        }

        public IReadOnlyList<DirectoryDto> GetSex()
        {
            // Example: with no "sex" key the result is an empty list; with "sex" mapped to a
            // two-item list, that same list instance is returned.
            if (!_dictionary.ContainsKey(SexConst))
                return new List<DirectoryDto>();
            return _dictionary[SexConst];
        }

        public IReadOnlyList<DirectoryDto> GetTarget()
        {
            if (!_dictionary.ContainsKey(TargetConst))
                return new List<DirectoryDto>();
            return _dictionary[TargetConst];
        }

        public IReadOnlyList<DirectoryDto> GetReturnMethod()
        {
            if (!_dictionary.ContainsKey(ReturnMethodConst))
                return new List<DirectoryDto>();
            return _dictionary[ReturnMethodConst];
        }

        public IReadOnlyList<DirectoryDto> GetEmployment()
        {
            if (!_dictionary.ContainsKey(EmploymentConst))
                return new List<DirectoryDto>();
            return _dictionary[EmploymentConst];
        }

        public IReadOnlyList<DirectoryDto> GetEducationType()
        {
            if (!_dictionary.ContainsKey(EducationTypeConst))
                return new List<DirectoryDto>();
            return _dictionary[EducationTypeConst];
        }

        public IReadOnlyList<DirectoryDto> GetFamilyStatus()
        {
            if (!_dictionary.ContainsKey(FamilyStatusConst))
                return new List<DirectoryDto>();
            return _dictionary[FamilyStatusConst];
        }

        public IReadOnlyList<DirectoryDto> GetFieldActivity()
        {
            if (!_dictionary.ContainsKey(FieldActivityConst))
                return new List<DirectoryDto>();
            return _dictionary[FieldActivityConst];
        }

        public IReadOnlyList<DirectoryDto> GetTypeDoc()
        {
            if (!_dictionary.ContainsKey(TypeDocumentConst))
                return new List<DirectoryDto>();
            return _dictionary[TypeDocumentConst];
        }
    }
}
