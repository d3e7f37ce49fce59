namespace WelriTia.SemanticBridge {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelriTia.SemanticBridge.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AbstractModelBuilderVisitor_Visit_Join_expression_must_reference__source__table_for_fact_side__Got____0__ {
            get {
                return ResourceManager.GetString("AbstractModelBuilderVisitor_Visit_Join_expression_must_reference__source__table_for_fact_side__Got____0__", resourceCulture);
            }
        }

        internal static string AbstractModelBuilderVisitor_Visit_We_do_not_currently_support_snowflake_joins__Join___0_ {
            get {
                return ResourceManager.GetString("AbstractModelBuilderVisitor_Visit_We_do_not_currently_support_snowflake_joins__Join___0_", resourceCulture);
            }
        }

        internal static string ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__ {
            get {
                return ResourceManager.GetString("ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__", resourceCulture);
            }
        }

        internal static string ColumnReferenceSpan_ColumnReferenceSpan_Length_must_be_non_negative {
            get {
                return ResourceManager.GetString("ColumnReferenceSpan_ColumnReferenceSpan_Length_must_be_non_negative", resourceCulture);
            }
        }

        internal static string ColumnReferenceSpan_ColumnReferenceSpan_Start_position_must_be_non_negative {
            get {
                return ResourceManager.GetString("ColumnReferenceSpan_ColumnReferenceSpan_Start_position_must_be_non_negative", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_Structure {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_Structure", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_dimension_expr_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_dimension_expr_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_dimension_name_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_dimension_name_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_join_name_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_join_name_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_join_source_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_join_source_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_measure_expr_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_measure_expr_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_measure_name_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_measure_name_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DeserializationValidator_Rules_view_source_cannot_be_empty {
            get {
                return ResourceManager.GetString("DeserializationValidator_Rules_view_source_cannot_be_empty", resourceCulture);
            }
        }

        internal static string DimensionAttribute_Dimension_Cannot_access_dimension_before_it_is_set_ {
            get {
                return ResourceManager.GetString("DimensionAttribute_Dimension_Cannot_access_dimension_before_it_is_set_", resourceCulture);
            }
        }

        internal static string FactFragment_AddDimensionReference_Dimension_reference_key_cannot_be_null_or_empty_ {
            get {
                return ResourceManager.GetString("FactFragment_AddDimensionReference_Dimension_reference_key_cannot_be_null_or_empty_", resourceCulture);
            }
        }

        internal static string FactFragment_AddField_Fact_field_key_cannot_be_null_or_empty_ {
            get {
                return ResourceManager.GetString("FactFragment_AddField_Fact_field_key_cannot_be_null_or_empty_", resourceCulture);
            }
        }

        internal static string FactFragment_AddMeasure_Measure_key_cannot_be_null_or_empty_ {
            get {
                return ResourceManager.GetString("FactFragment_AddMeasure_Measure_key_cannot_be_null_or_empty_", resourceCulture);
            }
        }

        internal static string FactFragment_Build_All_measures_in_Fact_could_not_be_built_ {
            get {
                return ResourceManager.GetString("FactFragment_Build_All_measures_in_Fact_could_not_be_built_", resourceCulture);
            }
        }

        internal static string FactFragment_Build_Could_not_find_sourcekey____0__ {
            get {
                return ResourceManager.GetString("FactFragment_Build_Could_not_find_sourcekey____0__", resourceCulture);
            }
        }

        internal static string FactFragment_Build_Source___0___not_an_ISource_type {
            get {
                return ResourceManager.GetString("FactFragment_Build_Source___0___not_an_ISource_type", resourceCulture);
            }
        }

        internal static string FactFragment_Build_Table_could_not_be_built__all_fields_resulted_in_errors_only_ {
            get {
                return ResourceManager.GetString("FactFragment_Build_Table_could_not_be_built__all_fields_resulted_in_errors_only_", resourceCulture);
            }
        }

        internal static string FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___has_a_different_TableLikeKey___1___than_expected___2___ {
            get {
                return ResourceManager.GetString("FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___has_a_different_TableLikeKey___1___than_expected___2___", resourceCulture);
            }
        }

        internal static string FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___not_found_or_not_a_valid_field_fragment_ {
            get {
                return ResourceManager.GetString("FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___not_found_or_not_a_valid_field_fragment_", resourceCulture);
            }
        }

        internal static string FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___has_a_different_FactKey___1___than_expected___2___ {
            get {
                return ResourceManager.GetString("FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___has_a_different_FactKey___1___than_expected___2___", resourceCulture);
            }
        }

        internal static string FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___not_found_or_not_a_measure_fragment_ {
            get {
                return ResourceManager.GetString("FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___not_found_or_not_a_measure_fragment_", resourceCulture);
            }
        }

        internal static string FieldFragment_Resolve_Field___0___references_an_invalid_table_like_object___1___ {
            get {
                return ResourceManager.GetString("FieldFragment_Resolve_Field___0___references_an_invalid_table_like_object___1___", resourceCulture);
            }
        }

        internal static string FieldFragment_Resolve__0__error__Field_not_associated_with_any_table_ {
            get {
                return ResourceManager.GetString("FieldFragment_Resolve__0__error__Field_not_associated_with_any_table_", resourceCulture);
            }
        }

        internal static string FieldFragment_Resolve__0__error__Multiple_tables_contain_field__Using___1____also_found__2__ {
            get {
                return ResourceManager.GetString("FieldFragment_Resolve__0__error__Multiple_tables_contain_field__Using___1____also_found__2__", resourceCulture);
            }
        }

        internal static string Field_Table_Cannot_access_table_before_it_is_set_ {
            get {
                return ResourceManager.GetString("Field_Table_Cannot_access_table_before_it_is_set_", resourceCulture);
            }
        }

        internal static string JoinExtensions_ExtractJoinOn_ {
            get {
                return ResourceManager.GetString("JoinExtensions_ExtractJoinOn_", resourceCulture);
            }
        }

        internal static string JoinExtensions_ExtractJoinOn_Join_On_expression_cannot_be_empty {
            get {
                return ResourceManager.GetString("JoinExtensions_ExtractJoinOn_Join_On_expression_cannot_be_empty", resourceCulture);
            }
        }

        internal static string JoinExtensions_Kind_Metric_View_join_must_be__Using__xor__On__ {
            get {
                return ResourceManager.GetString("JoinExtensions_Kind_Metric_View_join_must_be__Using__xor__On__", resourceCulture);
            }
        }

        internal static string MeasureFragment_Build_AggregationType_is_not_set_for_simple_measure {
            get {
                return ResourceManager.GetString("MeasureFragment_Build_AggregationType_is_not_set_for_simple_measure", resourceCulture);
            }
        }

        internal static string MeasureFragment_Build_Could_not_build_measure {
            get {
                return ResourceManager.GetString("MeasureFragment_Build_Could_not_build_measure", resourceCulture);
            }
        }

        internal static string MeasureFragment_Build_Measure_cannot_have_both_Field_and_Expression__treating_as_a_simple_measure_ {
            get {
                return ResourceManager.GetString("MeasureFragment_Build_Measure_cannot_have_both_Field_and_Expression__treating_as_a_simple_measure_", resourceCulture);
            }
        }

        internal static string MeasureFragment_Resolve_Measure_Resolve__Fact___0___does_not_exist_for_field___1___ {
            get {
                return ResourceManager.GetString("MeasureFragment_Resolve_Measure_Resolve__Fact___0___does_not_exist_for_field___1___", resourceCulture);
            }
        }

        internal static string MeasureFragment_Resolve_Measure_Resolve__Field___0___not_found_ {
            get {
                return ResourceManager.GetString("MeasureFragment_Resolve_Measure_Resolve__Field___0___not_found_", resourceCulture);
            }
        }

        internal static string MeasureFragment_Resolve_Measure___0___is_associated_with_multiple_Facts___1___Using_the_first_one___2__ {
            get {
                return ResourceManager.GetString("MeasureFragment_Resolve_Measure___0___is_associated_with_multiple_Facts___1___Using_the_first_one___2__", resourceCulture);
            }
        }

        internal static string MeasureFragment_Resolve_Measure___0___is_not_associated_with_any_Fact_ {
            get {
                return ResourceManager.GetString("MeasureFragment_Resolve_Measure___0___is_not_associated_with_any_Fact_", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_Attempted_dictionary_key_lookup_on_non_collection_type___0___ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_Attempted_dictionary_key_lookup_on_non_collection_type___0___", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_No_item_with_Name___0___found_in_collection_ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_No_item_with_Name___0___found_in_collection_", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_Path_must_not_be_null_or_empty_ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_Path_must_not_be_null_or_empty_", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_Property___0___not_found_on_type___1___ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_Property___0___not_found_on_type___1___", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_Property___0___on___1___is_null_ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_Property___0___on___1___is_null_", resourceCulture);
            }
        }

        internal static string PathExtensions_GetByPath_Unknown_path_segment_type___0_ {
            get {
                return ResourceManager.GetString("PathExtensions_GetByPath_Unknown_path_segment_type___0_", resourceCulture);
            }
        }

        internal static string PathExtensions_ParsePath_Expected_closing_bracket_after_quoted_key_in_path___0_ {
            get {
                return ResourceManager.GetString("PathExtensions_ParsePath_Expected_closing_bracket_after_quoted_key_in_path___0_", resourceCulture);
            }
        }

        internal static string PathExtensions_ParsePath_Expected_single_quote_after_____in_path___0_ {
            get {
                return ResourceManager.GetString("PathExtensions_ParsePath_Expected_single_quote_after_____in_path___0_", resourceCulture);
            }
        }

        internal static string PathExtensions_ParsePath_Unterminated_quoted_key_in_path___0_ {
            get {
                return ResourceManager.GetString("PathExtensions_ParsePath_Unterminated_quoted_key_in_path___0_", resourceCulture);
            }
        }

        internal static string PathExtensions_Path_Node_not_found_in_MetricView_graph_ {
            get {
                return ResourceManager.GetString("PathExtensions_Path_Node_not_found_in_MetricView_graph_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Build_LeftFieldKey_is_not_set {
            get {
                return ResourceManager.GetString("RelationshipFragment_Build_LeftFieldKey_is_not_set", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Build_Left_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Build_Left_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Build_Required_properties__cardinalities__join_kind__or_filter_direction__are_not_set {
            get {
                return ResourceManager.GetString("RelationshipFragment_Build_Required_properties__cardinalities__join_kind__or_filter_direction__are_not_set", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Build_RightFieldKey_is_not_set {
            get {
                return ResourceManager.GetString("RelationshipFragment_Build_RightFieldKey_is_not_set", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Build_Right_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Build_Right_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Resolve_FilterDirection_is_not_set_and_could_not_be_inferred_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Resolve_FilterDirection_is_not_set_and_could_not_be_inferred_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Resolve_Relationship_must_be_between_a_fact_and_a_dimension_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Resolve_Relationship_must_be_between_a_fact_and_a_dimension_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Resolve__0____1___does_not_reference_a_valid_field_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Resolve__0____1___does_not_reference_a_valid_field_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Resolve__0____1___is_missing_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Resolve__0____1___is_missing_", resourceCulture);
            }
        }

        internal static string RelationshipFragment_Resolve__0__is_not_set_ {
            get {
                return ResourceManager.GetString("RelationshipFragment_Resolve__0__is_not_set_", resourceCulture);
            }
        }

        internal static string SimpleMeasureExtensions_TryGenerateDax_AggregationType___0___is_not_supported_for_DAX_generation_ {
            get {
                return ResourceManager.GetString("SimpleMeasureExtensions_TryGenerateDax_AggregationType___0___is_not_supported_for_DAX_generation_", resourceCulture);
            }
        }

        internal static string SimpleMeasureExtensions_TryGenerateDax_SimpleMeasure___0___references_column___1___which_does_not_exist_in_table___2___ {
            get {
                return ResourceManager.GetString("SimpleMeasureExtensions_TryGenerateDax_SimpleMeasure___0___references_column___1___which_does_not_exist_in_table___2___", resourceCulture);
            }
        }

        internal static string SimpleMeasureExtensions_TryGenerateDax_The_table_referenced_by_measure_does_not_exist_in_the_model {
            get {
                return ResourceManager.GetString("SimpleMeasureExtensions_TryGenerateDax_The_table_referenced_by_measure_does_not_exist_in_the_model", resourceCulture);
            }
        }

        internal static string SourceFragment_AddField_Source_field_key_cannot_be_null_or_empty_ {
            get {
                return ResourceManager.GetString("SourceFragment_AddField_Source_field_key_cannot_be_null_or_empty_", resourceCulture);
            }
        }

        internal static string SourceFragment_Build_Could_not_build_source_system {
            get {
                return ResourceManager.GetString("SourceFragment_Build_Could_not_build_source_system", resourceCulture);
            }
        }

        internal static string SourceFragment_Build_Source_fragment_has_no_valid_object_or_query_defined {
            get {
                return ResourceManager.GetString("SourceFragment_Build_Source_fragment_has_no_valid_object_or_query_defined", resourceCulture);
            }
        }
    }
}
