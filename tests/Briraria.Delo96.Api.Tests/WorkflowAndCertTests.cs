/*
 * Compiles small workflow libraries in memory with Roslyn, stores a base library through the
 * entity save path, and checks what a shared analyzer lists for other libraries: workflow types
 * and the columns taken from their metadata resources. Other tests round-trip a stored library and
 * an instance state through the entity helpers. The last test reads certificate details from a
 * detached CMS signature and from a certificate folder set in the fixture's configuration. The
 * analyzer, base library and its key are static and built once under a lock by Analyzer(), so
 * tests that need them call it first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Workflow.Activities;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.WF;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Npgsql;
using Xunit;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Briraria.Delo96.Api.Eds;

namespace Briraria.Delo96.Api.Tests
{
    /// <summary>Workflow libraries stored in the database and analysed (F2); certificate details of
    /// signatures (F3).</summary>
    [Collection("db")]
    public class WorkflowAndCertTests
    {
        /// <summary>
        /// Gives the database contexts through Open(), and the configuration and database name used
        /// for the certificate folder.
        /// </summary>
        private readonly DeloFixture _fixture;

        public WorkflowAndCertTests(DeloFixture fixture) { _fixture = fixture; }

        /// <summary>The analyzer loads the stored libraries once per process (its resolver's table
        /// is static), so the tests share one.</summary>
        private static AssemblyAnalyzer _analyzer;

        /// <summary>
        /// Serialises the one-time setup in Analyzer(), so the base library is stored and the
        /// analyzer created at most once.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Bytes of the compiled base library, also passed as a metadata reference when compiling
        /// libraries that derive from BaseFlow.
        /// </summary>
        private static byte[] _baseLibrary;

        /// <summary>
        /// Key that the save assigns to the stored base library; the reload test loads the library
        /// by it.
        /// </summary>
        private static int _libraryIsn;

        /// <summary>A library built for the test, with resources given as name and text.</summary>
        private static byte[] Compile(string name, string code, Dictionary<string, string> resources, params MetadataReference[] refs)
        {
            // System.Runtime.dll is looked up in the same folder as the core library.
            string coreDir = Path.GetDirectoryName(typeof(object).Assembly.Location);
            var references = new List<MetadataReference>
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(Path.Combine(coreDir, "System.Runtime.dll")),
                MetadataReference.CreateFromFile(typeof(SequentialWorkflowActivity).Assembly.Location),
            };
            references.AddRange(refs);
            // One syntax tree compiled into a DLL, with the core, System.Runtime and workflow
            // activity assemblies plus any given references.
            var compilation = CSharpCompilation.Create(name, new[] { CSharpSyntaxTree.ParseText(code) }, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using var ms = new MemoryStream();
            // Each resource becomes a public manifest resource whose stream is the UTF-8 bytes of
            // its text; null resources give none.
            var result = compilation.Emit(ms, manifestResources: (resources ?? new Dictionary<string, string>())
                .Select(r => new ResourceDescription(r.Key, () => new MemoryStream(Encoding.UTF8.GetBytes(r.Value)), true)));
            // A failed compile fails the test and shows the compiler diagnostics, one per line.
            Assert.True(result.Success, string.Join(Environment.NewLine, result.Diagnostics));
            return ms.ToArray();
        }

        /// <summary>Stores the library of a base workflow activity (through the save of WF_LIBRARY),
        /// two kinds of database objects, and starts the analyzer, which loads the stored library.</summary>
        private AssemblyAnalyzer Analyzer()
        {
            lock (_lock)
            {
                if (_analyzer != null)
                    return _analyzer;
                // _baseLibrary is set before the save and the analyzer start, so if it is set
                // while _analyzer is still null, an earlier attempt threw partway; a second
                // library is not stored.
                if (_baseLibrary != null)
                    throw new InvalidOperationException("The analyzer failed to start before.");
                _baseLibrary = Compile("WfCheck.Base",
                    "namespace WfCheck { public class BaseFlow : System.Workflow.Activities.SequentialWorkflowActivity { } }", null);
                using (var ctx = _fixture.Open())
                {
                    var changes = new Changes();
                    var lib = EntityUpdateHelper.CreateEmpty<WF_LIBRARY_Entity>();
                    lib.STRONG_NAME = "WfCheck.Base";
                    lib.LIBRARY_CONTENTS = _baseLibrary;
                    // The reload test expects this same state value back.
                    lib.STATE = (WF_LIBRARY_STATE)1;
                    changes.Put(lib);
                    changes.Save();
                    // The save fills in the key, so it is read only after Save().
                    _libraryIsn = lib.ISN_LIBRARY;
                }
                // A context is open while the analyzer is created, as it loads the stored library
                // then.
                using (var ctx = _fixture.Open())
                    _analyzer = new AssemblyAnalyzer();
                return _analyzer;
            }
        }

        [Fact]
        public void Stored_workflow_library_is_listed_with_its_metadata()
        {
            var analyzer = Analyzer();
            // KindObject has spaces and a trailing semicolon, which the analyzer must trim and
            // drop. StartForm names another resource, whose text becomes start_form.
            const string meta = "<Meta><Description>Согласование</Description><DeleteCompleted>1</DeleteCompleted>"
                + "<InstanceLimitType>2</InstanceLimitType><KindObject> DOC_RC ; PRJ_RC;</KindObject><StartForm>WfCheck.Start.xml</StartForm></Meta>";
            // ApprovalFlow derives from the stored library's BaseFlow, which loads from the database.
            byte[] flows = Compile("WfCheck.Flows",
                "namespace WfCheck { public class ApprovalFlow : BaseFlow { } "
                + "public class Routing : System.Workflow.Activities.StateMachineWorkflowActivity { } public class Helper { } }",
                new Dictionary<string, string> { ["WfCheck.ApprovalFlow.Meta.xml"] = meta, ["WfCheck.Start.xml"] = "<Form/>" },
                MetadataReference.CreateFromImage(_baseLibrary));

            AssemblyResult result = analyzer.GetLibraryInfo(flows);

            Assert.Equal("WfCheck.Flows", result.AssemblyName);
            // Sorting by type name makes ApprovalFlow rows[0] and Routing rows[1]; Helper is not a
            // workflow type and must not be listed.
            var rows = result.WorkflowTypes.Rows.Cast<DataRow>().OrderBy(r => (string)r["process_type_name"]).ToArray();
            Assert.Equal(new[] { "WfCheck.ApprovalFlow", "WfCheck.Routing" }, rows.Select(r => (string)r["process_type_name"]));
            Assert.Equal("Согласование", rows[0]["process_type_description"]);
            Assert.Equal("1", rows[0]["delete_completed"]);
            Assert.Equal("2", rows[0]["instance_limit_type"]);
            Assert.Equal("DOC_RC;PRJ_RC", rows[0]["kind_object"]);
            // meta_data holds the resource text exactly as given, not the normalised values.
            Assert.Equal(meta, rows[0]["meta_data"]);
            Assert.Equal("<Form/>", rows[0]["start_form"]);
            // A workflow type without metadata is listed under its own name.
            Assert.Equal("WfCheck.Routing", rows[1]["process_type_description"]);
            // A type without a metadata resource has no meta_data, and the column holds DBNull
            // rather than null.
            Assert.Equal(DBNull.Value, rows[1]["meta_data"]);
        }

        [Fact]
        public void Stored_library_gets_a_key_and_reads_back_in_the_types_of_its_properties()
        {
            Analyzer();
            using var ctx = _fixture.Open();
            // Reload reads from the database instead of taking an already loaded copy.
            var lib = EntityHelper.Load<WF_LIBRARY_Entity>(new WF_LIBRARY_Ref(_libraryIsn), LoadOptions.Reload);
            Assert.True(_libraryIsn > 0);
            Assert.Equal("WfCheck.Base", lib.STRONG_NAME);
            Assert.Equal((WF_LIBRARY_STATE)1, lib.STATE);
        }

        [Fact]
        public void Instance_state_is_loaded_changed_and_deleted_by_its_bytea_key()
        {
            using var ctx = _fixture.Open();
            var state = EntityUpdateHelper.CreateEmpty<WF_INSTANCE_STATE_Entity>();
            (state.STATE_ID, state.ISN_INSTANCE, state.STATE_DATA) = (Guid.NewGuid().ToByteArray(), 1, new byte[] { 1 });
            // The key is the 16 bytes of a new Guid, so each run inserts a fresh row.
            var changes = new Changes();
            changes.Put(state);
            changes.Save();
            // The row is loaded again for editing and saved through a new Changes, checking that
            // the update finds it by the byte key.
            var edit = EntityHelper.LoadForEdit<WF_INSTANCE_STATE_Entity>(state.Ref);
            edit.ERR_MESSAGE = "сбой";
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Equal("сбой", EntityHelper.Load<WF_INSTANCE_STATE_Entity>(state.Ref, LoadOptions.Reload).ERR_MESSAGE);
            edit = EntityHelper.LoadForEdit<WF_INSTANCE_STATE_Entity>(state.Ref);
            // Marking the entity Deleted makes the save remove the row, so the reload below gives
            // null.
            edit._State = EntityStateEnum.Deleted;
            changes = new Changes();
            changes.Put(edit);
            changes.Save();
            Assert.Null(EntityHelper.Load<WF_INSTANCE_STATE_Entity>(state.Ref, LoadOptions.Reload));
        }

        [Fact]
        public void Library_without_workflow_types_lists_nothing()
        {
            // The metadata resource matches the name of Plain, but Plain is not a workflow type,
            // so the resource is ignored.
            byte[] plain = Compile("WfCheck.Plain", "namespace WfCheck { public class Plain { } }",
                new Dictionary<string, string> { ["WfCheck.Plain.Meta.xml"] = "<Meta><Description>x</Description></Meta>" });

            AssemblyResult result = Analyzer().GetLibraryInfo(plain);

            Assert.Equal("WfCheck.Plain", result.AssemblyName);
            Assert.Empty(result.WorkflowTypes.Rows);
        }

        [Fact]
        public void Metadata_naming_an_unknown_object_kind_refuses_the_library()
        {
            // DOC_RC is a kind that the first test accepts, so the refusal can come only from
            // NO_SUCH.
            byte[] bad = Compile("WfCheck.BadKind",
                "namespace WfCheck { public class BadFlow : System.Workflow.Activities.SequentialWorkflowActivity { } }",
                new Dictionary<string, string> { ["WfCheck.BadFlow.Meta.xml"] = "<Meta><KindObject>DOC_RC;NO_SUCH</KindObject></Meta>" });

            var ex = Assert.Throws<AppException>(() => Analyzer().GetLibraryInfo(bad));
            // The error message must name the type whose metadata is bad.
            Assert.Contains("WfCheck.BadFlow", ex.Message);
        }

        [Fact]
        public void Signature_gives_its_signer_and_a_stored_certificate_its_subject()
        {
            // A throwaway self-signed certificate with a Cyrillic subject, valid from a day ago
            // for thirty days.
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=Иванов Иван, O=Проверка", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
            byte[] data = Encoding.UTF8.GetBytes("Текст документа");
            // A fixed signing time, stored as a signed attribute, so the signature carries a known
            // time.
            var signedAt = new DateTime(2026, 12, 1, 10, 30, 0, DateTimeKind.Utc);
            // Detached signature: the encoded CMS does not contain the content, so LoadCertInfo
            // gets the signed data separately.
            var cms = new SignedCms(new ContentInfo(data), true);
            var signer = new CmsSigner(cert);
            signer.SignedAttributes.Add(new Pkcs9SigningTime(signedAt));
            cms.ComputeSignature(signer);

            var stamp = CertInfoHelper.LoadCertInfo(data, cms.Encode());

            // The stamp of a signature given apart from its file holds the signer's certificate;
            // the signing time comes with LoadCertInfo(REF_FILE_EDS_Entity), from stored signatures.
            Assert.Equal(cert.Subject, stamp.Subject);
            // CertId is expected to be the certificate thumbprint.
            Assert.Equal(cert.Thumbprint, stamp.CertId);

            // A temporary folder named after the fixture's database, so that runs against
            // different databases don't share certificate files.
            string folder = Path.Combine(Path.GetTempPath(), _fixture.Database + "_certs");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "signer.cer"), cert.Export(X509ContentType.Cert));
            // GetCertInfo looks up certificates by thumbprint in the folder set under this key.
            _fixture.Configuration["Briraria:CertFolder"] = folder;

            Assert.Equal(cert.Subject, CertInfoHelper.GetCertInfo(cert.Thumbprint).Subject);
            // A thumbprint with no certificate in the folder gives null rather than an error.
            Assert.Null(CertInfoHelper.GetCertInfo("00112233445566778899AABBCCDDEEFF00112233"));
            // Not a signature: the error is reported and null given.
            Assert.Null(CertInfoHelper.LoadCertInfo(data, data));
        }
    }
}
