/*
 * Turns plain SQL text into an RTF document with colored tokens and loads it into a rich text box.
 * The constructor stores the box and fills five lower-case word lists. LoadRichText must then
 * store the text before HighlightRichText runs, or the Split on the stored text meets null.
 * HighlightRichText writes an RTF header with a fixed color table and splits each line into words
 * and delimiters. It colors each token from the comment and string-literal state or from the first
 * list that holds it. HighlightPortion turns each token into escaped RTF text wrapped in a color
 * switch, and the finished stream goes to the box through LoadFile.
 */
namespace SPDecryptScript
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Collections;
	using System.IO;
	using System.Drawing;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using WYSIWYG_RichTextBox;
	
	/// <summary>
	/// Holds one target box and the text last passed to LoadRichText; each HighlightRichText call
	/// rebuilds the whole document from that text rather than coloring ranges already in the box.
	/// </summary>
	public class SyntaxHighlighting
	{
		// Context variables
		private OTRichTextBoxEx rTextBox;
		/// <summary>
		/// Raw text to render, set only by LoadRichText; it stays null until that call, and
		/// HighlightRichText reads it without a check.
		/// </summary>
		private String rText;
	
		// Data structures for keywords
		ArrayList SQLKeywords = new ArrayList();		
		/// <summary>
		/// Every entry is lower case and lookups use the lower-cased token, so matching ignores
		/// case. A token is tried against blue, gray, pink, green and dark red in that order and
		/// the first hit wins; distinct sits in both blue and pink, so it comes out blue.
		/// </summary>
		ArrayList SQLGraywords = new ArrayList();		
		/// <summary>
		/// Gray holds logical words and operator symbols; an operator only matches when it ends up
		/// as a whole token, as = or * always do because they are themselves delimiters.
		/// </summary>
		ArrayList SQLPinkwords = new ArrayList();		
		/// <summary>
		/// Pink holds built-in functions and @@ system variables; an @@ name stays one token
		/// because @ is not a delimiter.
		/// </summary>
		ArrayList SQLGreenwords = new ArrayList();		
		/// <summary>
		/// Dark red holds system, extended and catalog procedure names; these five lists are
		/// private and are filled only by LoadKeyWords.
		/// </summary>
		ArrayList SQLDarkRedwords = new ArrayList();				
		
		// Overloaded Constructor for setting initial data.
		public SyntaxHighlighting(ref OTRichTextBoxEx rtBox)
		{
			// Only the reference is stored; the ref modifier has no effect here because the
			// parameter is never reassigned, and every later call renders into this same box.
			rTextBox = rtBox;					
			// Lookups in HighlightRichText assume the lists are populated, so they are filled once
			// per instance before anything can be highlighted.
			LoadKeyWords();
		}
	
		/// <summary>
		/// Appends the fixed word sets to the five lists. Repeats inside a list, such as count in
		/// pink, do not matter because Contains only tests for presence.
		/// </summary>
		private void LoadKeyWords()
		{
			// Blue words
			SQLKeywords.AddRange(new String[]
			                     {"add","alter","ansi_defaults","ansi_nulls","ansi_null_dflt_on","ansi_null_dflt_off","ansi_padding",
			                     "ansi_warnings","arithabort","arithignore","as","asc","authorization","backup","begin","break","browse",
			                     "bulk","by","cascade","char","check","checkpoint","close","clustered","collate","column","commit",
			                     "compute","concat_null_yields_null","constraint","contains","containstable","continue","create",
			                     "current","current_date","current_time","cursor","cursor_close_on_commit","database","dateformat",
			                     "dbcc","deadlock_priority","deallocate","declare","default","delete","deny","desc",
			                     "disable_def_cnst_chk","disk","distinct","distributed","drop","dummy","dump","else","end","errlvl",
			                     "escape","except","exec","execute","exit","fetch","file","fillfactor","fips_flagger","fmtonly","for",
			                     "forceplan","foreign","freetext","from","full","function","goto","grant","group","grouping","having",
			                     "holdlock","identity_insert","identitycol","if","implicit_transactions","index","inner","insensitive",
			                     "insert","intersect","into","io","is","isolation","key","kill","level","lineno","load",
			                     "mslogreader_history","name","nchar","national","nocheck","nocount","nonclustered","noexec",
			                     "numeric_roundabort","of","off","offsets","on","only","open","opendatasource","openquery","openrowset",
			                     "openxml","option","order","out","over","parseonly","percent","plan","percision","primary","print",
			                     "proc","procedure","profile","public","query_governor_cost_limit","quoted_identifier","raiserror",
			                     "read","readtext","reconfigure","references","remote_proc_transactions","replication","restore",
			                     "restrict","return","revoke","rollback","rowcount","rowguidcol","rule","save","schema","scroll",
			                     "select","set","setuser","showplan_all","showplan_text","shutdown","sql_variant","statistics","table",
			                     "textsize","then","time","to","top","tran","transaction","trigger","truncate","tsequal","union","unique",
			                     "update","updatetext","use","values","varying","view","waitfor","when","where","while","with","writetext"
			                     ,"absolute","encryption","cube","output","dynamic","forward","max","min","int","smallint","bigint",
			                     "varchar","char","numeric","real","smallmoney","varbinary","bit","double","float","decimal","tinyint",
			                     "datetime","smalldatetime","image","money","nchar","ntext","sysname","text","timestamp","uniqueidentifier",
			                     "xact_abort","work","uncommitted","temporary","temp","tape","serializable","repeatable","privileges",
			                     "prepare","end-exec","freetexttable",""
			                    }
			                    );
			
			// Gray words
			SQLGraywords.AddRange(new String[] {"cross","between","all","and","any","null", "not", "or","in","exists","join","like","outer","some",
			                      ">","<","!","=","+","-","(",")","!=","*","/","%"});
			
			// Pink words
			SQLPinkwords.AddRange(new String[]
			                      {"convert","coalesce","case","@@fetch_status","@@error","current_timestamp","current_user","left","nullif",
			                      	"right","session_user","system_user","user","rtrim","ltrim","@@connections","@@cpu_busy","@@cursor_rows",
			                      	"@@datefirst","@@dbts","@@identity","@@idle","@@io_busy","@@langid","@@language","@@lock_timeout",
			                      	"@@max_connections","@@max_percision","@@nestlevel","@@options","@@pack_received","@@pack_sent",
			                      	"@@packet_errors","@@procid","@@remserver","@@rowcount","@@servername","@@servicename","@@spid",
			                      	"@@textsize","@@timeticks","@@total_errors","@@total_read","@@total_write","@@trancount","@@version",
			                      	"app_name","avg","binary_checksum","checksum","checksum_agg","count","count_big","distinct","stdev",
			                      	"stdevp","sum","var","varp","cast","substring","abs","acos","ascii","asin","atan","atn2","avg",
			                      	"ceiling","cos","cot","count","count_big","degrees","exp","floor","log","log10","pi","power","radians",
			                      	"rand","round","sign","sin","square","sqrt","tan","cursor_status","datalength","dateadd","datediff",
			                      	"datename","datepart","day","db_name","getdate","getutcdate","month","year","col_length","col_name",
			                      	"columnproperty","databaseproperty","databasepropertyex","db_id","db_name","file_id","file_name",
			                      	"filegroup_id","filegroup_name","filegroupproperty","fileproperty","fulltextcatalogproperty",
			                      	"fulltextserviceproperty","index_col","indexkey_property","indexproperty","object_id","object_name",
			                      	"objectproperty","sql_variant_property","typeproperty","is_member","is_srvrolemember","suser_sid",
			                      	"suser_sname","suser_name","user_id","soundex","patindex","space","charindex","replace","str",
			                      	"difference","quotename","stuff","replicate","len","reverse","unicode","lower","upper",
			                      	"collationproperty","formatmessage","getansinull","host_id","host_name","ident_current","ident_incr",
			                      	"ident_seed","isdate","isnull","isnumeric","newid","nullif","parsename","permissions",
			                      	"scope_identity","serverproperty","sessionproperty","stats_date","user_name","textptr","textvalid"
			                     }
			                     );
			
			// Green words (SQL Server SYS Tables)
			SQLGreenwords.AddRange(new String[]
			                       {"sysaltfiles","syslockinfo","syscacheobjects","syslogins","syscharsets","sysmessages","sysconfigures","sysoledbusers",
			                       	"syscurconfigs","sysperfinfo","sysdatabases","sysprocesses","sysdevices","sysremotelogins","syslanguages","sysservers",
			                       	"system","syscolumns","sysindexkeys","syscomments","sysmembers","sysconstraints","sysobjects",
			                       	"sysdepends","syspermissions","sysfilegroups","sysprotects","sysfiles","sysreferences","sysforeignkeys","systypes",
			                       	"sysfulltextcatalogs","sysusers","sysindexes","sysalerts","sysjobsteps","syscategories","sysnotifications",
			                       	"sysdownloadlist","sysoperators","sysjobhistory","systargetservergroupmembers","sysjobs","systargetservergroups",
			                       	"sysjobschedules","systargetservers","sysjobservers","systaskids","sysdatabases","sysservers","sysmergearticles",
			                       	"sysmergepublications","sysmergesubscriptions","sysarticles","syspublications","syssubscriptions","sysopentapes"
			                      }
			                      );
			
			
			
			// Dark Red words
			SQLDarkRedwords.AddRange(new String[]
			                         {"sp_activedirectory_obj","sp_activedirectory_scp","sp_column_privileges","sp_special_columns","sp_columns",
			                         	"sp_sproc_columns","sp_databases","sp_statistics","sp_fkeys","sp_stored_procedures","sp_pkeys",
			                         	"sp_table_privileges","sp_server_info","sp_tables","sp_cursor_list","sp_describe_cursor_columns",
			                         	"sp_describe_cursor","sp_describe_cursor_tables","sp_add_maintenance_plan","sp_delete_maintenance_plan_db",
			                         	"sp_add_maintenance_plan_db","sp_delete_maintenance_plan_job","sp_add_maintenance_plan_job",
			                         	"sp_help_maintenance_plan","sp_delete_maintenance_plan","sp_addlinkedserver","sp_indexes",
			                         	"sp_addlinkedsrvlogin","sp_linkedservers","sp_catalogs","sp_primarykeys","sp_column_privileges_ex",
			                         	"sp_serveroption","sp_columns_ex","sp_table_privileges_ex","sp_droplinkedsrvlogin","sp_tables_ex",
			                         	"sp_foreignkeys","sp_fulltext_catalog","sp_help_fulltext_catalogs_cursor","sp_fulltext_column",
			                         	"sp_help_fulltext_columns","sp_fulltext_database","sp_help_fulltext_columns_cursor",
			                         	"sp_fulltext_service","sp_help_fulltext_tables","sp_fulltext_table","sp_help_fulltext_tables_cursor",
			                         	"sp_help_fulltext_catalogs","sp_resolve_logins","sp_add_log_shipping_database","sp_delete_log_shipping_database",
			                         	"sp_add_log_shipping_plan","sp_delete_log_shipping_plan","sp_add_log_shipping_plan_database",
			                         	"sp_delete_log_shipping_plan_database","sp_add_log_shipping_primary","sp_delete_log_shipping_primary",
			                         	"sp_add_log_shipping_secondary","sp_delete_log_shipping_secondary","sp_can_tlog_be_applied",
			                         	"sp_get_log_shipping_monitor_info","sp_change_monitor_role","sp_remove_log_shipping_monitor",
			                         	"sp_change_primary_role","sp_change_secondary_role","sp_update_log_shipping_monitor_info",
			                         	"sp_create_log_shipping_monitor_account","sp_update_log_shipping_plan","sp_define_log_shipping_monitor",
			                         	"sp_update_log_shipping_plan_database","sp_oacreate","sp_oamethod","sp_oadestroy","sp_oasetproperty",
			                         	"sp_oageterrorinfo","sp_oastop","sp_oagetproperty","sp_add_agent_parameter","sp_enableagentoffload",
			                         	"sp_add_agent_profile","sp_enumcustomresolvers","sp_addarticle","sp_enumdsn","sp_adddistpublisher",
			                         	"sp_enumfullsubscribers","sp_adddistributiondb","sp_expired_subscription_cleanup",
			                         	"sp_adddistributor","sp_generatefilters","sp_addmergealternatepublisher","sp_getagentoffloadinfo",
			                         	"sp_addmergearticle","sp_getmergedeletetype","sp_addmergefilter","sp_get_distributor",
			                         	"sp_addmergepublication","sp_getqueuedrows","sp_addmergepullsubscription",
			                         	"sp_getsubscriptiondtspackagename","sp_addmergepullsubscription_agent","sp_grant_publication_access",
			                         	"sp_addmergesubscription","sp_help_agent_default","sp_addpublication","sp_help_agent_parameter",
			                         	"sp_addpublication_snapshot","sp_help_agent_profile","sp_addpublisher70","sp_helparticle",
			                         	"sp_addpullsubscription","sp_helparticlecolumns","sp_addpullsubscription_agent","sp_helparticledts",
			                         	"sp_addscriptexec","sp_helpdistpublisher","sp_addsubscriber","sp_helpdistributiondb",
			                         	"sp_addsubscriber_schedule","sp_helpdistributor","sp_addsubscription","sp_helpmergealternatepublisher",
			                         	"sp_addsynctriggers","sp_helpmergearticle","sp_addtabletocontents","sp_helpmergearticlecolumn",
			                         	"sp_adjustpublisheridentityrange","sp_helpmergearticleconflicts","sp_article_validation",
			                         	"sp_helpmergeconflictrows","sp_articlecolumn","sp_helpmergedeleteconflictrows","sp_articlefilter",
			                         	"sp_helpmergefilter","sp_articlesynctranprocs","sp_helpmergepublication","sp_articleview",
			                         	"sp_helpmergepullsubscription","sp_attachsubscription","sp_helpmergesubscription",
			                         	"sp_browsesnapshotfolder","sp_helppublication","sp_browsemergesnapshotfolder","sp_help_publication_access",
			                         	"sp_browsereplcmds","sp_helppullsubscription","sp_change_agent_parameter","sp_helpreplfailovermode",
			                         	"sp_change_agent_profile","sp_helpreplicationdboption","sp_changearticle","sp_helpreplicationoption",
			                         	"sp_changedistpublisher","sp_helpsubscriberinfo","sp_changedistributiondb","sp_helpsubscription","sp_changedistributor_password",
			                         	"sp_helpsubscription_properties","sp_changedistributor_property","sp_ivindexhasnullcols","sp_changemergearticle","sp_link_publication",
			                         	"sp_changemergefilter","sp_marksubscriptionvalidation","sp_changemergepublication","sp_mergearticlecolumn","sp_changemergepullsubscription",
			                         	"sp_mergecleanupmetadata","sp_changemergesubscription","sp_mergedummyupdate","sp_changepublication","sp_mergesubscription_cleanup","sp_changesubscriber",
			                         	"sp_publication_validation","sp_changesubscriber_schedule","sp_refreshsubscriptions","sp_changesubscriptiondtsinfo","sp_reinitmergepullsubscription","sp_changesubstatus",
			                         	"sp_reinitmergesubscription","sp_change_subscription_properties","sp_reinitpullsubscription","sp_check_for_sync_trigger","sp_reinitsubscription","sp_copymergesnapshot",
			                         	"sp_removedbreplication","sp_copysnapshot","sp_repladdcolumn","sp_copysubscription","sp_replcmds","sp_deletemergeconflictrow","sp_replcounters","sp_disableagentoffload",
			                         	"sp_repldone","sp_drop_agent_parameter","sp_repldropcolumn","sp_drop_agent_profile","sp_replflush","sp_droparticle","sp_replicationdboption","sp_dropanonymouseagent",
			                         	"sp_replication_agent_checkup","sp_dropdistpublisher","sp_replqueuemonitor","sp_dropdistributiondb","sp_replsetoriginator","sp_dropmergealternatepublisher","sp_replshowcmds",
			                         	"sp_dropdistributor","sp_repltrans","sp_dropmergearticle","sp_restoredbreplication","sp_dropmergefilter","sp_resyncmergesubscription","sp_revoke_publication_access","sp_dropmergepublication",
			                         	"sp_scriptsubconflicttable","sp_dropmergepullsubscription","sp_script_synctran_commands","sp_setreplfailovermode","sp_dropmergesubscription","sp_showrowreplicainfo",
			                         	"sp_droppublication","sp_subscription_cleanup","sp_droppullsubscription","sp_table_validation","sp_dropsubscriber","sp_update_agent_profile","sp_dropsubscription",
			                         	"sp_validatemergepublication","sp_dsninfo","sp_validatemergesubscription","sp_dumpparamcmd","sp_vupgrade_replication","sp_addalias","sp_droprolemember",
			                         	"sp_addapprole","sp_dropserver","sp_addgroup","sp_dropsrvrolemember","sp_addlinkedsrvlogin","sp_dropuser","sp_addlogin","sp_grantdbaccess","sp_addremotelogin",
			                         	"sp_grantlogin","sp_addrole","sp_helpdbfixedrole","sp_addrolemember","sp_helpgroup","sp_addserver","sp_helplinkedsrvlogin","sp_addsrvrolemember","sp_helplogins",
			                         	"sp_adduser","sp_helpntgroup","sp_approlepassword","sp_helpremotelogin","sp_changedbowner","sp_helprole","sp_changegroup","sp_helprolemember","sp_changeobjectowner",
			                         	"sp_helprotect","sp_change_users_login","sp_helpsrvrole","sp_dbfixedrolepermission","sp_helpsrvrolemember","sp_defaultdb","sp_helpuser","sp_defaultlanguage",
			                         	"sp_mshasdbaccess","sp_denylogin","sp_password","sp_dropalias","sp_remoteoption","sp_dropapprole","sp_revokedbaccess","sp_dropgroup","sp_revokelogin",
			                         	"sp_droplinkedsrvlogin","sp_setapprole","sp_droplogin","sp_srvrolepermission","sp_dropremotelogin","sp_validatelogins","sp_droprole","sp_processmail",
			                         	"xp_sendmail","xp_deletemail","xp_startmail","xp_findnextmsg","xp_stopmail","xp_readmail","sp_trace_create","sp_trace_setfilter","sp_trace_generateevent",
			                         	"sp_trace_setstatus","sp_trace_setevent","sp_add_alert","sp_help_jobhistory","sp_add_category","sp_help_jobschedule","sp_add_job","sp_help_jobserver",
			                         	"sp_add_jobschedule","sp_help_jobstep","sp_add_jobserver","sp_help_notification","sp_add_jobstep","sp_help_operator","sp_add_notification","sp_help_targetserver",
			                         	"sp_add_operator","sp_help_targetservergroup","sp_add_targetservergroup","sp_helptask","sp_add_targetsvrgrp_member","sp_manage_jobs_by_login","sp_addtask","sp_msx_defect",
			                         	"sp_apply_job_to_targets","sp_msx_enlist","sp_delete_alert","sp_post_msx_operation","sp_delete_category","sp_purgehistory","sp_delete_job","sp_purge_jobhistory",
			                         	"sp_delete_jobschedule","sp_reassigntask","sp_delete_jobserver","sp_remove_job_from_targets","sp_delete_jobstep","sp_resync_targetserver","sp_delete_notification",
			                         	"sp_start_job","sp_delete_operator","sp_stop_job","sp_delete_targetserver","sp_update_alert","sp_delete_targetservergroup","sp_update_category","sp_delete_targetsvrgrp_member",
			                         	"sp_update_job","sp_droptask","sp_update_jobschedule","sp_help_alert","sp_update_jobstep","sp_help_category","sp_update_notification","sp_help_downloadlist",
			                         	"sp_update_operator","sp_helphistory","sp_update_targetservergroup","sp_help_job","sp_updatetask","xp_sqlagent_proxy_account","sp_add_data_file_recover_suspect_db",
			                         	"sp_helpconstraint","sp_addextendedproc","sp_helpdb","sp_addextendedproperty","sp_helpdevice","sp_add_log_file_recover_suspect_db","sp_helpextendedproc",
			                         	"sp_addmessage","sp_helpfile","sp_addtype","sp_helpfilegroup","sp_addumpdevice","sp_helpindex","sp_altermessage","sp_helplanguage","sp_autostats",
			                         	"sp_helpserver","sp_attach_db","sp_helpsort","sp_attach_single_file_db","sp_helpstats","sp_bindefault","sp_helptext","sp_bindrule","sp_helptrigger",
			                         	"sp_bindsession","sp_indexoption","sp_certify_removable","sp_invalidate_textptr","sp_configure","sp_lock","sp_create_removable","sp_monitor",
			                         	"sp_createstats","sp_procoption","sp_cycle_errorlog","sp_recompile","sp_datatype_info","sp_refreshview","sp_dbcmptlevel","sp_releaseapplock",
			                         	"sp_dboption","sp_rename","sp_dbremove","sp_renamedb","sp_delete_backuphistory","sp_resetstatus","sp_depends","sp_serveroption","sp_detach_db",
			                         	"sp_setnetname","sp_dropdevice","sp_settriggerorder","sp_dropextendedproc","sp_spaceused","sp_dropextendedproperty","sp_tableoption","sp_dropmessage",
			                         	"sp_unbindefault","sp_droptype","sp_unbindrule","sp_executesql","sp_updateextendedproperty","sp_getapplock","sp_updatestats","sp_getbindtoken",
			                         	"sp_validname","sp_help","sp_who","sp_dropwebtask","sp_makewebtask","sp_enumcodepages","sp_runwebtask","sp_xml_preparedocument","sp_xml_removedocument","xp_cmdshell",
			                         	"xp_logininfo","xp_enumgroups","xp_msver","xp_findnextmsg","xp_revokelogin","xp_grantlogin","xp_sprintf","xp_logevent","xp_sqlmaint","xp_loginconfig",
			                         	"xp_sscanf","sp_cursor","sp_cursorclose","sp_cursorexecute","sp_cursorfetch","sp_cursoropen","sp_cursoroption","sp_cursorprepare","sp_cursorunprepare",
			                         	"sp_execute","sp_prepare","sp_unprepare","fn_helpcollations","fn_listextendedproperty","fn_servershareddrives","fn_trace_geteventinfo","fn_trace_getfilterinfo",
			                         	"fn_trace_getinfo","fn_trace_gettable","fn_virtualfilestats","fn_virtualservernodes","fn_get_sql"
			                         }			                        
			                        );
			
		}
	
		/// <summary>
		/// Stores the text to render and sets the box's selection color to black; nothing is drawn
		/// until HighlightRichText runs.
		/// </summary>
		public void LoadRichText(String richText)
		{
			rTextBox.SelectionColor = Color.Black;
			// Calling this again before HighlightRichText simply replaces the stored text, so the
			// earlier text is never rendered.
			rText = richText;
		}
	
		/// <summary>
		/// Builds the full RTF document in memory: a header, then each line's colored tokens
		/// followed by a paragraph mark, then a closing part, and finally hands the stream to the
		/// box. The header's color table is indexed from 1: red, blue, black, forest green, gray,
		/// magenta, dark red, lime green. HighlightPortion's \cf codes depend on that numbering.
		/// </summary>
		public void HighlightRichText()
		{
			// The stream receives ASCII bytes only; HighlightPortion escapes characters above 127
			// first, because Encoding.ASCII would otherwise turn them into question marks.
			MemoryStream rtfStream = new MemoryStream();
			
			// Open the document
			byte[] rtfDocBegin = Encoding.ASCII.GetBytes(@"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Courier New;}}{\colortbl ;\red255\green0\blue0;\red0\green0\blue255;\red0\green0\blue0;\red34\green139\blue34;\red128\green128\blue128;\red255\green0\blue255;\red139\green0\blue0;\red50\green205\blue50;}\viewkind4\uc1\pard\cf3\f0\fs20\par");
			// The header picks Courier New at \fs20, which RTF counts in half points, so 10 point
			// text. It starts in color 3 (black) and emits one \par, so the rendered text begins
			// after an empty line.
			rtfStream.Write(rtfDocBegin, 0, rtfDocBegin.Length);
			
			// Splitting on line feed leaves any carriage return at the end of each piece, which
			// the token code strips before comparing. Empty text still yields one line and gets
			// one paragraph mark.
			string[] rtLines = rText.Split('\n');
			
			// Flags for new line, comments and string literals
			bool isCommentLine = false;
			// Like isCommentLine, these flags live outside the line loop, so a literal left open
			// at the end of a line keeps coloring the following lines red.
			bool isStringLit = false;
			// Counts lone quote tokens in the current literal: the opener makes it 1, only a
			// second quote (count above 1) ends the literal, and then it is reset to 0.
			int numQuotes = 0;
			
			//Loop thru each line
			foreach (string line in rtLines)
			{
				//Split the text into tokens by tab, cr or blanks, the token itself will become part of the array				
				Regex re = new Regex("([-,+.= '*\"\t()\\/])");
				// The pattern is one capture group, so Regex.Split keeps each delimiter (hyphen,
				// comma, plus, period, equals, space, quotes, asterisk, tab, parentheses, slash)
				// as its own token. Two adjacent delimiters leave an empty token between them.
				// Example: select a.b gives select, space, a, period, b; --x gives empty, hyphen,
				// empty, hyphen, x. Joining all tokens gives back the line, which the comment
				// offset below relies on.
				string[] rtTokens = re.Split(line);		             					
								
				//Process one token at a time
				for (int i = 0; i < rtTokens.Length; i++) 
				{
					// The carriage return is removed from the token used for tests and output, so
					// a word at the end of a CRLF line still matches its list.
					string s = rtTokens[i].Replace("\r","");
									
					//Check if there is a comment
					if (!isStringLit && (!isCommentLine && (s.StartsWith("-") || s == "-") && i+2 <= rtTokens.Length -1 && rtTokens[i+1] == "" && rtTokens[i+2].Replace("\r","") == "-" ))
					{
						//Find where the comment starts
						int commentStart = String.Join("", rtTokens, 0, i).Length;					
						// A line comment shows up as a hyphen, an empty token and another hyphen,
						// and is not detected inside a literal or block comment. The joined length
						// of the tokens before it equals the first hyphen's position: for a--b
						// only a precedes it, so the comment starts at index 1.
						string commentTxt = line.Substring(commentStart, line.Length - commentStart);						
						// The comment text is cut from the raw line, trailing carriage return
						// included, and colored forest green as one portion.
						commentTxt = HighlightPortion(commentTxt, Color.ForestGreen);
						byte[] section = Encoding.ASCII.GetBytes(commentTxt); 
						rtfStream.Write(section, 0, section.Length);
						// Leaving the token loop skips the rest of the line, but the paragraph
						// mark after the loop is still written, so the line break survives.
						break; //Not interested in the rest of the line
					}
					
					//Check if this is a multiline comment
					if (!isStringLit && ((s.StartsWith("/") || s == "/") && i+2 <= rtTokens.Length -1 && rtTokens[i+1] == "" && rtTokens[i+2].Replace("\r","").StartsWith("*")))
					{                  
						isCommentLine = true;
					} 
					
					// While a block comment is open, every token, quotes included, is colored
					// green and the literal and word checks are skipped, so a quote inside a
					// comment never opens a literal.
					if (!isCommentLine)
					{
						//Check to see if this is the start of a string literal 
						if (s.StartsWith("'") || s.StartsWith("\"")) {
							// Any token starting with a quote turns literal mode on, including the
							// closing quote of an open literal; the quote count below tells an
							// opener from a closer.
							isStringLit = true;
							// The split makes every quote its own one-character token, so in
							// practice each quote is counted here.
							if (s.Length == 1) 
								numQuotes++;
						}
						
						//If the token is not part of a string literal then its word list decides its color
						if (!isStringLit) 
						{
							// Tokens outside literals, spaces and punctuation included, go through
							// the lookups; a token found in no list is still wrapped in the black
							// color switch.
							if (SQLKeywords.Contains(s.ToLower()))
								s = HighlightPortion(s, Color.Blue);
							else if (SQLGraywords.Contains(s.ToLower()))
								s = HighlightPortion(s, Color.Gray);
							else if (SQLPinkwords.Contains(s.ToLower()))
								s = HighlightPortion(s, Color.Magenta);
							else if (SQLGreenwords.Contains(s.ToLower()))
								s = HighlightPortion(s, Color.LimeGreen);
							else if (SQLDarkRedwords.Contains(s.ToLower()))
								s = HighlightPortion(s, Color.DarkRed);
							else
								s = HighlightPortion(s, Color.Black);
						}
						else
						{ 
							// The close check runs on every literal token, including the quote
							// that just opened it. Trace 'ab': the first quote sets the count to 1
							// and stays open; ab is red; the second quote raises it to 2, which
							// closes the literal and resets the count. For 'it''s' the doubled
							// quote closes and reopens the literal, so every visible part is still
							// red.
							if ((isStringLit && (s.EndsWith("'") || s.EndsWith("\"")))) {
								if (s.Length == 1) {
									if (numQuotes > 1) {
										isStringLit = false;
										numQuotes = 0;
									}
								}
								else {
									// A longer token that ends in a quote closes the literal at
									// once, without the count.
									isStringLit = false;
								}
							}	
							// Literal tokens are red whether or not this one closed the literal,
							// so both quotes share the string's color.
							s = HighlightPortion(s, Color.Red);            
						}
					} else {
						
						//Check to see if this is the closing comment line
						if (isCommentLine && s.EndsWith("/") && i-2 >= 0 && rtTokens[i-2].Replace("\r","").EndsWith("*") && rtTokens[i-1].Replace("\r","") == "" )
							isCommentLine = false;
						
						// The closer appears as a token ending in an asterisk, an empty token and
						// a token ending in a slash. On that slash the flag is cleared, but the
						// slash is still colored green here, so the next token is the first
						// outside the comment. Until the closer is found, the flag carries over
						// into later lines.
						s = HighlightPortion(s, Color.ForestGreen);                    
					}
					
					//Add the updated section with its color formatting to the document.
					byte[] section2 = Encoding.ASCII.GetBytes(s); 
					// Portions are appended in token order, so the RTF text follows the source
					// exactly, delimiters included.
					rtfStream.Write(section2, 0, section2.Length);
				}
				
				//Insert new line at the end
				byte[] newLine = Encoding.ASCII.GetBytes(@"\par ");
				// Every source line ends with \par, the last one too, and so does a line cut short
				// by a line comment; the trailing space ends the control word.
				rtfStream.Write(newLine, 0, newLine.Length);
			}
			
			//Close the document
			byte[] rtfDocEnd = Encoding.ASCII.GetBytes(@"\par\cf0\par}");
			// The closing part adds two more paragraph marks, switches to the default color 0 and
			// closes the group opened by the header's first brace.
			rtfStream.Write(rtfDocEnd, 0, rtfDocEnd.Length);
			// Writing left the position at the end; without rewinding, LoadFile would start
			// reading there and find no data.
			rtfStream.Seek(0, SeekOrigin.Begin);
			
			//Render the document in the rich textbox
			rTextBox.LoadFile(rtfStream, RichTextBoxStreamType.RichText);
			
			//Clean up stream
			rtfStream.Close();
			// The stream is only needed until LoadFile has read it, so it is closed right after
			// that call.
			rtfStream = null;
		}
	
		/// <summary>
		/// Returns one token as RTF: a color control word chosen by the color's name, the escaped
		/// text, then \cf3 to switch back to black. Colors are matched by Name, so only the named
		/// colors used by HighlightRichText reach their own entries, and any other color falls to
		/// black.
		/// </summary>
		private string HighlightPortion(string tokenIn, Color rtColor)
		{
						
			string rtfColor = "";			
			// The \cf numbers are positions in the header's color table, so reordering that table
			// means changing these cases too. Each control word ends with a space, which RTF
			// treats as its terminator, so a token starting with a digit is not read as part of
			// the number.
			switch(rtColor.Name)
			{
				case "ForestGreen" :
					rtfColor = @"\cf4 ";
					break;			
				case "Blue" :
					rtfColor = @"\cf2 ";
					break;
				case "Gray" :
					rtfColor = @"\cf5 ";
					break;			
				case "Magenta" :
					rtfColor = @"\cf6 ";
					break;
				case "LimeGreen" : 
					rtfColor = @"\cf8 ";
					break;			
				case "Red" : 
					rtfColor = @"\cf1 ";
					break;			
				case "DarkRed" : 
					rtfColor = @"\cf7 ";
					break;			
				default :
					rtfColor = @"\cf3 ";
					break;			
			} 
			
			// Braces and backslashes are RTF's own and take a backslash; characters past ASCII go as \uN? (N signed 16 bit)
			StringBuilder rtfText = new StringBuilder();
			foreach (char c in tokenIn)
			{
				if (c == '\\' || c == '{' || c == '}')
					rtfText.Append('\\').Append(c);
				else if (c > 127)
					rtfText.Append(@"\u" + (short)c + "?");
				else
					rtfText.Append(c);
			}
			// Ending in \cf3 means the next portion starts black even before its own switch, and
			// an empty token yields only the two control words with no visible text.
			return rtfColor + rtfText + @"\cf3 ";
		}
	
	}
}
