-- Tables, sequences and functions of the database this assembly works on (PostgreSQL).
-- Entity X_Entity is table X; each of its stored properties is a column of the same name.
-- Applied once, to an empty database.

CREATE TABLE ACQUAINTANCE (
    ISN_ACQUAINTANCE bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    DUE_ADRESAT varchar,
    SEND_DATE timestamp,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_ACQUAINTANCE)
);

CREATE TABLE ADDRESS (
    ISN_ADDRESS bigint NOT NULL,
    ISN_REGION bigint,
    ZIPCODE varchar,
    SETTLEMENT varchar,
    ADDRES varchar,
    NOTE varchar,
    DELETED integer,
    ORDERNUM integer,
    ISN_OWNER bigint,
    KIND_OWNER integer,
    DUE_REGION varchar,
    DUE_ORGANIZ varchar,
    PRIMARY KEY (ISN_ADDRESS)
);

CREATE TABLE ADDRESS_NORMALIZED (
    ISN_ADDRESS bigint NOT NULL,
    KIND_OWNER integer,
    ISN_OWNER bigint,
    ZIPCODE varchar,
    ISN_REGION bigint,
    REGION varchar,
    SETTLEMENT varchar,
    ADDRESS varchar,
    TIMESTAMP timestamp,
    PRIMARY KEY (ISN_ADDRESS)
);

CREATE TABLE ADDRESS_VID_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE ADDR_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE APP_HOST (
    ISN_APP_HOST bigint NOT NULL,
    DISPLAY_NAME varchar,
    SERVICE_URL varchar,
    ENABLED integer,
    PRIMARY KEY (ISN_APP_HOST)
);

CREATE TABLE APP_SETTINGS (
    NAMESPACE varchar NOT NULL,
    INSTANCE varchar NOT NULL,
    TYPENAME varchar NOT NULL,
    PROPERTY varchar NOT NULL,
    VALUE varchar,
    DATA_TYPE integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (NAMESPACE, INSTANCE, TYPENAME, PROPERTY)
);

CREATE TABLE AR_CATEGORY (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_NODE bigint NOT NULL,
    ISN_HIGH_NODE bigint,
    LAYER integer,
    IS_NODE integer,
    DUE varchar,
    KIND integer,
    ISN_AR_DESCRIPT bigint,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE AR_CITIZEN_VALUE (
    ISN_CITIZEN bigint NOT NULL,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE AR_CLS (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    CLS_EXPRESSION_DEFAULT varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE AR_CLS_CONTROL (
    ISN_CONTROL bigint NOT NULL,
    ISN_CLS_OBJECT bigint,
    IS_DEFAULT integer,
    CLS_PROP varchar,
    SRCH_CLS_PROP varchar,
    CLS_CONTROL varchar,
    SRCH_CLS_CONTROL varchar,
    CLS_CONTROL_WEB varchar,
    SRCH_CLS_CONTROL_WEB varchar,
    NOTE varchar,
    PRIMARY KEY (ISN_CONTROL)
);

CREATE TABLE AR_CLS_FIELD (
    ISN_FIELD bigint NOT NULL,
    ISN_CLS_OBJECT bigint,
    FIELD_NAME varchar,
    UI_NAME varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_FIELD)
);

CREATE TABLE AR_DESCRIPT (
    ISN_AR_DESCRIPT bigint NOT NULL,
    OWNER varchar,
    UI_NAME varchar,
    API_NAME varchar,
    AR_TYPE varchar,
    USE_LIST_FLAG integer,
    IS_MULTILINE integer,
    MAX_LEN integer,
    AR_PRECISION integer,
    MAX_VAL numeric,
    MIN_VAL numeric,
    DEF_VAL varchar,
    FRM_STR varchar,
    ISN_CLS_OBJECT bigint,
    CLS_EXPRESSION varchar,
    ISN_CLS_CONTROL bigint,
    UI_READONLY integer,
    NO_COPY integer,
    ADD_PROT_INFO integer,
    SEND_ENABLED integer,
    GQL_API_NAME varchar,
    STATUS varchar,
    PRIMARY KEY (ISN_AR_DESCRIPT)
);

CREATE TABLE AR_DOCGROUP (
    ISN_AR_DOCGROUP bigint NOT NULL,
    DUE varchar,
    ISN_DOCGROUP bigint,
    ISN_AR_DESCRIPT bigint,
    DEF_VALUE varchar,
    AR_MANDATORY integer,
    TAB_ORDER integer,
    LX_POS integer,
    LY_POS integer,
    RX_POS integer,
    RY_POS integer,
    L_HEIGHT integer,
    L_WIDTH integer,
    R_HEIGHT integer,
    R_WIDTH integer,
    PRIMARY KEY (ISN_AR_DOCGROUP)
);

CREATE TABLE AR_ORGANIZ_VALUE (
    ISN_NODE bigint NOT NULL,
    DUE varchar,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE AR_PRJ_VALUE (
    ISN_PRJ bigint NOT NULL,
    PRIMARY KEY (ISN_PRJ)
);

CREATE TABLE AR_RC_VALUE (
    ISN_RC bigint NOT NULL,
    PRIMARY KEY (ISN_RC)
);

CREATE TABLE AR_RUBRIC_VALUE (
    ISN_REF_RUBRIC bigint NOT NULL,
    PRIMARY KEY (ISN_REF_RUBRIC)
);

CREATE TABLE AR_VALUE_LIST (
    ISN_AR_VALUE_LIST bigint NOT NULL,
    ISN_AR_DESCRIPT bigint,
    VALUE varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_AR_VALUE_LIST)
);

CREATE TABLE BANK_RECVISIT (
    ISN_BANK_RECV bigint NOT NULL,
    ISN_ORGANIZ bigint,
    CLASSIF_NAME varchar,
    BANK_NAME varchar,
    ACOUNT varchar,
    SUBACOUNT varchar,
    BIK varchar,
    CITY varchar,
    NOTE varchar,
    DUE varchar,
    PRIMARY KEY (ISN_BANK_RECV)
);

CREATE TABLE BAR_CODE_SUPPORT (
    ISN_BAR_CODE_SUPPORT bigint NOT NULL,
    POST_INDEX varchar,
    FIRST_DAY timestamp,
    CURR_PACKAGE integer,
    MONTH_NUMBER integer,
    MIN_PACKAGE integer,
    MAX_PACKAGE integer,
    POST_OFFICE varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_BAR_CODE_SUPPORT)
);

CREATE TABLE BPM_PROCESS_ROLE (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_PERSON bigint,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE BPM_PROCESS_TYPE (
    ISN_PROCESS_TYPE bigint NOT NULL,
    DELETED integer,
    ORDERNUM integer,
    NAME varchar,
    DESCRIPTION varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_PROCESS_TYPE)
);

CREATE TABLE BPM_USER_PROCESS_TYPE (
    ISN_LCLASSIF bigint NOT NULL,
    ISN_PROCESS_TYPE bigint NOT NULL,
    PRIMARY KEY (ISN_LCLASSIF, ISN_PROCESS_TYPE)
);

CREATE TABLE BUF_CHANNEL (
    ISN_BUF_CHANNEL bigint NOT NULL,
    NAME_CHANNEL varchar,
    TYPE_MESAGE integer,
    ISN_FOLDER bigint,
    RESTRICT_CHANNEL integer,
    CLEAN_CHANNEL integer,
    SORTED_FOLDER integer,
    PRIMARY KEY (ISN_BUF_CHANNEL)
);

CREATE TABLE BUF_FOLDER (
    ISN_FOLDER bigint NOT NULL,
    NAME varchar,
    WEIGHT bigint,
    KIND_FOLDER integer,
    ADDRESS varchar,
    TEXT_BODY varchar,
    USER_CNT integer,
    PRIMARY KEY (ISN_FOLDER)
);

CREATE TABLE BUF_MESSAGE (
    ISN_MESSAGE bigint NOT NULL,
    IMPORTANCE integer,
    SENDER varchar,
    RECIPIENT varchar,
    SUBJECT varchar,
    RECEIVE_DATE timestamp,
    BODY varchar,
    READ_MESSAGE integer,
    ISN_FOLDER bigint,
    ENTRYID varchar,
    SENDER_ADDR varchar,
    RECIPIENT_ADDR varchar,
    STATUS_MESSAGE integer,
    DELETED integer,
    NOTE varchar,
    FACT_ADDR varchar,
    REPLY_FROM_ADDR varchar,
    TYPE_MESSAGE integer,
    SOURCE varchar,
    UMESSAGEID varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    RECIPIENT_CERTIFICATE varchar,
    DELETED_DATE timestamp,
    SEND_DATE timestamp,
    EPVV_FINAL_ADDRESS varchar,
    EDS_RESULT varchar,
    PRIMARY KEY (ISN_MESSAGE)
);

CREATE TABLE BUF_MESSAGE_FIELDS (
    ISN_MESSAGE bigint NOT NULL,
    CORRESP_NUM varchar,
    CORRESP_DATE timestamp,
    PASSPORT_ADDRESSEE varchar,
    GUID_DOC varchar,
    MEDO_FORMAT varchar,
    MEDO_SOURCE varchar,
    MEDO_KIND varchar,
    MEDO_ADDRESSEE varchar,
    MEDO_CHANNEL varchar,
    MEDO_GATE_ID varchar,
    REPEATED varchar,
    DESTINATION varchar,
    PRIMARY KEY (ISN_MESSAGE)
);

CREATE TABLE BUF_RECEIPT_COUNT (
    COUNT_BASE varchar NOT NULL,
    COUNT_NAME varchar NOT NULL,
    PERIOD timestamp NOT NULL,
    COUNT_VALUE integer,
    PRIMARY KEY (COUNT_BASE, COUNT_NAME, PERIOD)
);

CREATE TABLE BUF_RULE (
    ISN_BUF_RULE bigint NOT NULL,
    ISN_FOLDER bigint,
    DUE_DEP varchar,
    SUBJECT varchar,
    RESTRICT_CHANNEL varchar,
    INCLUDE_MEMBERS integer,
    SOURCE varchar,
    SUBJECT_EQUAL integer,
    PRIMARY KEY (ISN_BUF_RULE)
);

CREATE TABLE BUF_USER_FOLDER (
    ISN_FOLDER bigint NOT NULL,
    ISN_USER bigint NOT NULL,
    ISDEFAULT integer,
    PRIMARY KEY (ISN_FOLDER, ISN_USER)
);

CREATE TABLE CABINET (
    ISN_CABINET bigint NOT NULL,
    DUE varchar,
    CABINET_NAME varchar,
    FULLNAME varchar,
    PRIMARY KEY (ISN_CABINET)
);

CREATE TABLE CALENDAR_CL (
    ISN_CALENDAR bigint NOT NULL,
    DATE_CALENDAR timestamp,
    DATE_TYPE integer,
    PRIMARY KEY (ISN_CALENDAR)
);

CREATE TABLE CA_CATEGORY (
    ISN_CA_CATEGORY bigint NOT NULL,
    CA_SERIAL varchar,
    CA_SUBJECT varchar,
    ISN_EDS_CATEGORY bigint,
    PRIMARY KEY (ISN_CA_CATEGORY)
);

CREATE TABLE CB_PRINT_INFO (
    ISN_OWNER bigint NOT NULL,
    OWNER_KIND integer NOT NULL,
    PRINT_SURNAME varchar,
    PRINT_SURNAME_DP varchar,
    PRINT_SURNAME_RP varchar,
    PRINT_DUTY varchar,
    PRINT_DEPARTMENT varchar,
    DEPARTMENT_RP varchar,
    NOT_USE_IN_DUTY integer,
    SURNAME varchar,
    NAME varchar,
    PATRON varchar,
    SURNAME_RP varchar,
    NAME_RP varchar,
    PATRON_RP varchar,
    SURNAME_DP varchar,
    NAME_DP varchar,
    PATRON_DP varchar,
    SURNAME_VP varchar,
    NAME_VP varchar,
    PATRON_VP varchar,
    SURNAME_TP varchar,
    NAME_TP varchar,
    PATRON_TP varchar,
    SURNAME_PP varchar,
    NAME_PP varchar,
    PATRON_PP varchar,
    GENDER integer,
    DUTY_RP varchar,
    DUTY_DP varchar,
    DUTY_VP varchar,
    PRIMARY KEY (ISN_OWNER, OWNER_KIND)
);

CREATE TABLE CITIZEN (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_CITIZEN bigint NOT NULL,
    CITIZEN_SURNAME_SEARCH varchar,
    CITIZEN_CITY_SEARCH varchar,
    CITIZEN_SURNAME varchar,
    CITIZEN_ADDR varchar,
    ISN_REGION bigint,
    ISN_ADDR_CATEGORY bigint,
    CITIZEN_CITY varchar,
    DUE_REGION varchar,
    ZIPCODE varchar,
    PHONE varchar,
    SEX integer,
    N_PASPORT varchar,
    SERIES varchar,
    GIVEN varchar,
    INN varchar,
    SNILS varchar,
    NEW integer,
    E_MAIL varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    ID_CERTIFICATE varchar,
    MAIL_FORMAT integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    SURNAME varchar,
    NAME varchar,
    PATRON varchar,
    BIRTH_DATE timestamp,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE CITIZEN_EMAIL (
    ISN_CITIZEN_EMAIL bigint NOT NULL,
    ISN_CITIZEN bigint,
    EMAIL varchar,
    NOTE varchar,
    ORDERNUM integer,
    PRIMARY KEY (ISN_CITIZEN_EMAIL)
);

CREATE TABLE CITIZEN_NORMALIZED (
    ISN_CITIZEN bigint NOT NULL,
    NAME varchar,
    E_MAIL varchar,
    PHONE varchar,
    INN varchar,
    SNILS varchar,
    IS_DELETED integer,
    IS_NEW integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (ISN_CITIZEN)
);

CREATE TABLE CITIZEN_STATUS (
    ISN_CIT_STAT bigint NOT NULL,
    ISN_CITIZEN bigint,
    ISN_STATUS bigint,
    DUE_STATUS varchar,
    PRIMARY KEY (ISN_CIT_STAT)
);

CREATE TABLE CITSTATUS_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CODE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE CLASSIF_ITEM_TAG (
    ISN_CLASSIF_ITEM_TAG bigint NOT NULL,
    KIND_OWNER bigint,
    ISN_OWNER bigint,
    ISN_CLASSIF_TAG bigint,
    PRIMARY KEY (ISN_CLASSIF_ITEM_TAG)
);

CREATE TABLE CLASSIF_TAG_CL (
    ISN_CLASSIF_TAG bigint NOT NULL,
    CLASSIF_ID bigint,
    NAME varchar,
    COLOR varchar,
    ORDERNUM bigint,
    DELETED integer,
    PRIMARY KEY (ISN_CLASSIF_TAG)
);

CREATE TABLE CONTACT (
    ISN_CONTACT bigint NOT NULL,
    ISN_ORGANIZ bigint,
    ORDERNUM integer,
    SURNAME varchar,
    DELETED integer,
    DUE varchar,
    IS_NODE integer,
    ID_CERTIFICATE varchar,
    SURNAME_DP varchar,
    DUTY varchar,
    DEPARTMENT varchar,
    PHONE_LOCAL varchar,
    PHONE varchar,
    FAX varchar,
    E_MAIL varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    NOTE varchar,
    MAIL_FORMAT integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DUE_EXT_DEPARTMENT varchar,
    SEV_INDEX varchar,
    MEDO_ID varchar,
    MEDO_GLOBAL_ID varchar,
    PRIMARY KEY (ISN_CONTACT)
);

CREATE TABLE CUSTOM_STORAGE (
    VALUE_ID varchar NOT NULL,
    VALUE varchar,
    OWNER_KIND integer,
    OWNER_ID varchar,
    ORDERNUM integer,
    PRIMARY KEY (VALUE_ID)
);

CREATE TABLE CUSTOM_STORAGE_ID (
    VALUE_ID varchar NOT NULL,
    PRIMARY KEY (VALUE_ID)
);

CREATE TABLE DELIVERY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    E_SENDING_FLAG integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE DELO_BLOB (
    ISN_BLOB bigint NOT NULL,
    EXTENSION varchar,
    PRIMARY KEY (ISN_BLOB)
);

CREATE TABLE DELO_OWNER (
    ISN_DELO_OWNER bigint NOT NULL,
    NAME varchar,
    ISN_ORGANIZ bigint,
    DUE_ORGANIZ varchar,
    ORG_ID varchar,
    SYS_ID varchar,
    SYS_NAME varchar,
    SYS_VERSION varchar,
    PRIMARY KEY (ISN_DELO_OWNER)
);

CREATE TABLE DEPARTMENT (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    DUE_ORGANIZ varchar,
    ISN_CONTACT bigint,
    START_DATE timestamp,
    END_DATE timestamp,
    SURNAME varchar,
    DEPARTMENT_DUE varchar,
    ISN_CABINET bigint,
    DUTY varchar,
    ORDER_NUM integer,
    DEPARTMENT_INDEX varchar,
    POST_H integer,
    CARD_FLAG integer,
    CARD_NAME varchar,
    PHONE_LOCAL varchar,
    PHONE varchar,
    FAX varchar,
    E_MAIL varchar,
    NUM_CAB varchar,
    DUE_LINK_ORGANIZ varchar,
    ISN_PHOTO bigint,
    FULLNAME varchar,
    CODE varchar,
    SKYPE varchar,
    MEDO_ID varchar,
    NUMCREATION_FLAG integer,
    EXPEDITION_FLAG integer,
    SYNC_ID varchar,
    UNREAD_FLAG integer,
    ZIPCODE varchar,
    ISN_STAMP bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE DEPARTMENT_REPL (
    ISN_DEPARTMENT_REPL bigint NOT NULL,
    DUE_DEP varchar,
    DUE_REPL varchar,
    START_DATE timestamp,
    END_DATE timestamp,
    PRIMARY KEY (ISN_DEPARTMENT_REPL)
);

CREATE TABLE DEP_REESTR_TYPE (
    DUE_DEP varchar NOT NULL,
    ISN_REESTR_TYPE bigint NOT NULL,
    PRIMARY KEY (DUE_DEP, ISN_REESTR_TYPE)
);

CREATE TABLE DEP_REPLACE (
    DUE varchar NOT NULL,
    START_DATE timestamp,
    END_DATE timestamp,
    REASON varchar,
    DUE_REPLACE varchar,
    HISTORY varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE DG_FILE_CATEGORY (
    ISN_FILE_CATEGORY bigint NOT NULL,
    DUE_NODE_DG varchar NOT NULL,
    ISN_NODE_DG bigint,
    PRIMARY KEY (ISN_FILE_CATEGORY, DUE_NODE_DG)
);

CREATE TABLE DG_FILE_CONSTRAINT (
    DUE varchar NOT NULL,
    CATEGORY varchar NOT NULL,
    ISN_DOCGROUP bigint,
    MAX_SIZE integer,
    ONE_FILE integer,
    EXTENSIONS varchar,
    PRIMARY KEY (DUE, CATEGORY)
);

CREATE TABLE DOCGROUP_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    IS_COPYCOUNT integer,
    RC_TYPE integer,
    DOCGROUP_INDEX varchar,
    DOCNUMBER_FLAG integer,
    SHABLON varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    TEST_UNIQ_FLAG integer,
    PRJ_NUM_FLAG integer,
    PRJ_SHABLON varchar,
    PRJ_WEIGHT bigint,
    PRJ_AUTO_REG integer,
    PRJ_APPLY_EDS integer,
    PRJ_APPLY2_EDS integer,
    PRJ_APPLY_EXEC_EDS integer,
    PRJ_DEL_AFTER_REG integer,
    PRJ_TEST_UNIQ_FLAG integer,
    ACCESS_MODE integer,
    ACCESS_MODE_FIXED integer,
    INITIATIVE_RESOLUTION integer,
    FULLNAME varchar,
    CODE varchar,
    PROTECT_DEL_PRJ_STATUS integer,
    E_DOCUMENT integer,
    COPY_NUMBER_FLAG integer,
    REG_DATE_PROTECTED integer,
    COPY_NUMBER_FLAG_PRJ integer,
    ISN_DOCVID bigint,
    RES_PROLONGATION integer,
    DELETED_STORE_TERM integer,
    PRIMARY KEY (DUE)
);

CREATE TABLE DOCVID_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    FULLNAME varchar,
    DOCVID_INDEX varchar,
    AP_FLAG integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE DOC_DEFAULT (
    DEFAULT_ID varchar NOT NULL,
    DEFAULT_TYPE varchar,
    KIND_DOC varchar,
    DESCRIPTION varchar,
    CLASSIF_ID integer,
    PRIMARY KEY (DEFAULT_ID)
);

CREATE TABLE DOC_DEFAULT_VALUE (
    DUE varchar NOT NULL,
    DEFAULT_ID varchar NOT NULL,
    ISN_DOCGROUP bigint,
    VALUE varchar,
    PRIMARY KEY (DUE, DEFAULT_ID)
);

CREATE TABLE DOC_DELETED (
    ISN_DOC bigint NOT NULL,
    ORIGINAL_KIND_DOC integer,
    FREE_NUM varchar,
    DOC_DATE timestamp,
    ANNOTAT varchar,
    FILE_COUNT integer,
    REASON varchar,
    DUE_DOCGROUP varchar,
    DEL_WHO bigint,
    DEL_DATE timestamp,
    PRIMARY KEY (ISN_DOC)
);

CREATE TABLE DOC_EXE (
    ISN_DOC_EXE bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_EXE)
);

CREATE TABLE DOC_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_CABINET bigint,
    ISN_FOLDER bigint,
    ISN_DOC bigint,
    ISN_RESOLUTION bigint,
    ISN_REPLY bigint,
    GREEN_FLAG integer,
    REMINDER integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    HOLD integer,
    ACCEPT_FOR_EXEC_WHO bigint,
    ACCEPT_FOR_EXEC_DATE timestamp,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE DOC_RC (
    ISN_DOC bigint NOT NULL,
    KIND_DOC integer,
    DUE_DOCGROUP varchar,
    DOC_DATE timestamp,
    DOC_YEAR integer,
    SECURLEVEL bigint,
    ISN_CARD_REG bigint,
    ISN_CABINET_REG bigint,
    ISN_NOMENC bigint,
    ADRESS_FLAG integer,
    CONSISTS varchar,
    SPECIMEN varchar,
    NOTE varchar,
    ANNOTAT varchar,
    PLAN_DATE timestamp,
    FACT_DATE timestamp,
    DELTA_DATE integer,
    ISCOLLECTIVE integer,
    ISN_DELIVERY bigint,
    INS_DATE timestamp,
    FILE_COUNT integer,
    INS_WHO bigint,
    DUE_PERSON_EXE varchar,
    CONTROL_STATE integer,
    ANONIM integer,
    TEL_NUM varchar,
    CITO integer,
    FILE_COUNT_VISIBLE integer,
    NOTHARDCOPY integer,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    DUE_CARD_REG varchar,
    ACCESS_MODE integer,
    E_DOCUMENT integer,
    OTHER_WHO integer,
    SENDER_NUM varchar,
    EDIT_REASON varchar,
    ISN_DOCVID bigint,
    ISREPEAT integer,
    FREE_NUM_SORT varchar,
    DELETED integer,
    RECEIPT_DATE timestamp,
    PRIMARY KEY (ISN_DOC)
);

CREATE TABLE DOC_SIGN (
    ISN_DOC_SIGN bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    SIGN_NUM varchar,
    SIGN_DATE timestamp,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_SIGN)
);

CREATE TABLE DOC_TEMPLATES (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_TEMPLATE bigint NOT NULL,
    NAME_TEMPLATE varchar,
    DESCRIPTION varchar,
    INFO varchar,
    CATEGORY varchar,
    FC_IS_NOT_EMPTY integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DEPARTMENT_DUE varchar,
    KIND_TEMPLATE integer,
    PRIMARY KEY (ISN_TEMPLATE)
);

CREATE TABLE DOC_WHO (
    ISN_DOC_WHO bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ORDERNUM integer,
    DUE_PERSON varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOC_WHO)
);

CREATE TABLE DOSSIER (
    ISN_DOSSIER bigint NOT NULL,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    DOSSIER_DATE timestamp,
    TITLE varchar,
    DUE_OWNER varchar,
    ISN_DOS_STATUS bigint,
    SHELF_LIFE varchar,
    DUE_DEP varchar,
    DEPARTMENT_NAME varchar,
    NOTE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOSSIER)
);

CREATE TABLE DOS_ACL (
    ISN_DOS_ACL bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_DEP varchar,
    OWNER_FLAG integer,
    RIGHTS varchar,
    FOLDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_ACL)
);

CREATE TABLE DOS_DOC (
    ISN_DOS_DOC bigint NOT NULL,
    ISN_DOSSIER bigint,
    ISN_DOC bigint,
    KIND_DOC integer,
    MAIN_FLAG integer,
    WEIGHT bigint,
    NOTE varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_DOC)
);

CREATE TABLE DOS_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_DOS_ACL bigint,
    ISN_FOLDER bigint,
    GREEN_FLAG integer,
    ISN_CABINET bigint,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE DOS_JOURNAL (
    ISN_DOS_JOURNAL bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_ORGANIZ varchar,
    DUE_DEP varchar,
    SEND_DATE timestamp,
    RETURN_DATE timestamp,
    NOTE varchar,
    DUE_CONTROLLER varchar,
    CONTROL_DATE timestamp,
    ISN_DOS_STATUS bigint,
    DELETED integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_JOURNAL)
);

CREATE TABLE DOS_NUMCREATION (
    BASE_ID varchar NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER)
);

CREATE TABLE DOS_PRJ (
    ISN_DOS_PRJ bigint NOT NULL,
    ISN_PRJ bigint,
    ISN_DOSSIER bigint,
    DOS_NUM varchar,
    PRIMARY KEY (ISN_DOS_PRJ)
);

CREATE TABLE DOS_RUBRIC (
    ISN_DOS_RUBRIC bigint NOT NULL,
    ISN_DOSSIER bigint,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_DOS_RUBRIC)
);

CREATE TABLE DOS_STATUS_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    CLEAR_CABINET integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE EDS_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE EKI_FILE (
    ISN_FILE bigint NOT NULL,
    FILE_KIND integer,
    FILE_NAME varchar,
    CONTENTS bytea,
    PRIMARY KEY (ISN_FILE)
);

CREATE TABLE EKI_LINK (
    ISN_LINK bigint NOT NULL,
    CADRE_KIND integer,
    CADRE_CODE varchar,
    CADRE_PARENT_CODE varchar,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_LINK)
);

CREATE TABLE EKI_PROT (
    ISN_PROT bigint NOT NULL,
    ISN_FILE_IMPORT bigint,
    ISN_FILE_PROT bigint,
    PROCESSING_TIME timestamp,
    CADRE_KIND integer,
    CADRE_CODE varchar,
    RESULT_CODE integer,
    RESULT_TEXT varchar,
    PRIMARY KEY (ISN_PROT)
);

CREATE TABLE EKI_RESULT_DESC (
    RESULT_CODE integer NOT NULL,
    DESCRIPTION varchar,
    PRIMARY KEY (RESULT_CODE)
);

CREATE TABLE EVNT_FEED (
    ISL_EVENT bigint NOT NULL,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    TIME_STAMP timestamp,
    DATA_I1 bigint,
    DATA_S1 varchar,
    DATA_D1 timestamp,
    DATA_I2 bigint,
    DATA_S2 varchar,
    DATA_D2 timestamp,
    DATA_I3 bigint,
    DATA_S3 varchar,
    DATA_D3 timestamp,
    DATA_I4 bigint,
    DATA_S4 varchar,
    DATA_D4 timestamp,
    DATA_I5 bigint,
    DATA_S5 varchar,
    DATA_D5 timestamp,
    PRIMARY KEY (ISL_EVENT)
);

CREATE TABLE EVNT_OBSERVED (
    ISN_REQUEST bigint NOT NULL,
    OBJECT_ID varchar NOT NULL,
    EXPIRED timestamp,
    DATA varchar,
    PRIMARY KEY (ISN_REQUEST, OBJECT_ID)
);

CREATE TABLE EVNT_QUEUE_ITEM (
    ISN_SUBSCRIPTION bigint NOT NULL,
    ISN_EVENT bigint NOT NULL,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    DATA_I1 bigint,
    DATA_S1 varchar,
    DATA_D1 timestamp,
    DATA_I2 bigint,
    DATA_S2 varchar,
    DATA_D2 timestamp,
    DATA_I3 bigint,
    DATA_S3 varchar,
    DATA_D3 timestamp,
    DATA_I4 bigint,
    DATA_S4 varchar,
    DATA_D4 timestamp,
    DATA_I5 bigint,
    DATA_S5 varchar,
    DATA_D5 timestamp,
    PRIMARY KEY (ISN_SUBSCRIPTION, ISN_EVENT)
);

CREATE TABLE FILE_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    NAME varchar,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DEL_DATE timestamp,
    DEL_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FILE_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    UNIQUE_FLAG integer,
    TAG varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FOLDER (
    ISN_FOLDER bigint NOT NULL,
    ISN_CABINET bigint,
    FOLDER_KIND integer,
    USER_COUNT integer,
    PRIMARY KEY (ISN_FOLDER)
);

CREATE TABLE FORMAT_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    NOTE varchar,
    FORMAT_TNAME varchar,
    KIND_ADJ integer,
    FILE_ADJ varchar,
    FORMAT_GNAME varchar,
    COLOR integer,
    COMPR integer,
    DEL_COL integer,
    PRIORITET integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE FORUM_DUE (
    ISN_FORUM_THEME bigint NOT NULL,
    DUE_DEP varchar NOT NULL,
    PRIMARY KEY (ISN_FORUM_THEME, DUE_DEP)
);

CREATE TABLE FORUM_MSG (
    ISN_FORUM_MSG bigint NOT NULL,
    ISN_FORUM_THEME bigint,
    MSG_TEXT varchar,
    MSG_TYPE integer,
    MSG_QUOTED integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    PRIMARY KEY (ISN_FORUM_MSG)
);

CREATE TABLE FORUM_READ (
    ISN_FORUM_THEME bigint NOT NULL,
    ISN_USER bigint NOT NULL,
    READ_MSG_COUNT integer,
    PRIMARY KEY (ISN_FORUM_THEME, ISN_USER)
);

CREATE TABLE FORUM_THEME (
    ISN_FORUM_THEME bigint NOT NULL,
    THEME_NAME varchar,
    ISN_OWNER bigint,
    KIND_OWNER integer,
    IS_COMMON integer,
    MSG_COUNT integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    MSG_UPD_WHO integer,
    MSG_UPD_DATE timestamp,
    PRIMARY KEY (ISN_FORUM_THEME)
);

CREATE TABLE FORWARD (
    ISN_FORWARD bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    ISN_USER bigint,
    DUE_CORRESP varchar,
    ISN_CABINET bigint,
    DUE_ADRESAT varchar,
    SEND_DATE timestamp,
    SEND_CARD_ONLY integer,
    PRIMARY KEY (ISN_FORWARD)
);

CREATE TABLE FULL_PROT (

);

CREATE TABLE GD_PROT_QUEUE_ITEM (
    ISN_EVENT bigint NOT NULL,
    OBJECT_ID varchar,
    SURNAME varchar,
    SYSTEM varchar,
    OBJECT_TYPE varchar,
    RESULT_TYPE varchar,
    RESULT varchar,
    OPERATION varchar,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_EVENT)
);

CREATE TABLE INVENTORY (
    ISN_INVENTORY bigint NOT NULL,
    DUE varchar,
    ISN_DOC_RC bigint,
    KIND_DOC integer,
    NOTE varchar,
    DATA_SENT boolean,
    DATE_DATA_SENT timestamp,
    ID_INVENTORY_EXTERNAL varchar,
    PRIMARY KEY (ISN_INVENTORY)
);

CREATE TABLE JOURNAL (
    ISN_JOURNAL bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    REC_TYPE integer,
    DUE_CORRESP varchar,
    ISN_CABINET bigint,
    DUE_ADRESAT varchar,
    ORIGINAL_NUM integer,
    COPY_NAME varchar,
    OWNER_FLAG integer,
    SEND_DATE timestamp,
    REESTR_DATE timestamp,
    EXPORT_DATE timestamp,
    REESTR_NUM integer,
    ISN_NOMENC bigint,
    NOTES varchar,
    ORIG_FLAG integer,
    VOL_NUM integer,
    VOL_STR integer,
    STR_DOC integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_JOURNAL)
);

CREATE TABLE LIB_FILELINK (
    ISN_FILELINK bigint NOT NULL,
    ISN_LIBRARY bigint,
    PATH varchar,
    ID varchar,
    FILE_EXTENSION varchar,
    PRIMARY KEY (ISN_FILELINK)
);

CREATE TABLE LIB_LIBRARY (
    ISN_LIBRARY bigint NOT NULL,
    NAME varchar,
    DESCRIPTION varchar,
    PRIMARY KEY (ISN_LIBRARY)
);

CREATE TABLE LIB_PARAM (
    ISN_LIB_PARAM bigint NOT NULL,
    ISN_LIBRARY bigint,
    PARAM_NAME varchar,
    PARAM_VALUE varchar,
    PRIMARY KEY (ISN_LIB_PARAM)
);

CREATE TABLE LINK_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    LINK_TYPE integer,
    LINK_DIR integer,
    LINK_INDEX varchar,
    ISN_PARE_LINK bigint,
    TRANSPARENT integer,
    MEDO_ID varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE LIST_ITEMS (
    ISN_LIST bigint NOT NULL,
    REF_ISN bigint NOT NULL,
    WEIGHT bigint,
    NOTE varchar,
    PRIMARY KEY (ISN_LIST, REF_ISN)
);

CREATE TABLE MEDO_DISPATCHER_PROT (
    ISN_MEDO_DISPATCHER_PROT bigint NOT NULL,
    ID_MSG varchar,
    ID_DOC varchar,
    DOC_TYPE integer,
    FORMAT varchar,
    MSG_DIRECTION integer,
    IS_DSP integer,
    RESULT_STATUS integer,
    GATE_CONTACT_DATE timestamp,
    NODE_CONTACT_DATE timestamp,
    SENDER_GATE_ID varchar,
    SENDER_ORGANIZ_ID varchar,
    SENDER_ORGANIZ_NAME varchar,
    RECEIVER_ORGANIZ_ID varchar,
    RECEIVER_ORGANIZ_NAME varchar,
    LOCAL_FOLDER varchar,
    PROT_COMMENT varchar,
    ISN_MEDO_NODE bigint,
    PRIMARY KEY (ISN_MEDO_DISPATCHER_PROT)
);

CREATE TABLE MEDO_NODE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    NAME varchar,
    DIRECTORY varchar,
    PASSWORD varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE MEDO_PARTICIPANT (
    ISN_ORGANIZ bigint NOT NULL,
    GATE varchar,
    GATE_ID varchar,
    MSGFORMAT varchar,
    GATE_OWNER integer,
    DUE_ORGANIZ varchar,
    ISN_REAL_ORGANIZ bigint,
    DUE_REAL_ORGANIZ varchar,
    ISN_MAIN_NODE bigint,
    ISN_DSP_NODE bigint,
    PRIMARY KEY (ISN_ORGANIZ)
);

CREATE TABLE MIPA_DIGEST (
    ID bigint NOT NULL,
    MIPA_POINT varchar,
    MIPA_ID varchar,
    CREATED_AT timestamp,
    REVOKED_AT timestamp,
    PRINCIPAL_NAME varchar,
    PRINCIPAL_ORG varchar,
    DELEGATE_NAME varchar,
    DELEGATE_POST varchar,
    VALID_FROM timestamp,
    VALID_TO timestamp,
    AUTHORITY_CODES varchar,
    AUTHORITY_TEXT varchar,
    DUE_PERSON varchar,
    DELEGATE_INN varchar,
    PRINCIPAL_INN varchar,
    PRIMARY KEY (ID)
);

CREATE TABLE NOMENKL_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar,
    CLOSED integer,
    YEAR_NUMBER integer,
    END_YEAR integer,
    SECURITY varchar,
    STORE_TIME integer,
    SHELF_LIFE varchar,
    NOM_NUMBER varchar,
    ARTICLE varchar,
    CLOSE_WHO bigint,
    CLOSE_DATE timestamp,
    DOC_UID varchar,
    ARCH_DATE timestamp,
    ARCH_FLAG integer,
    E_DOCUMENT integer,
    NOM_NUMBER_SORT varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    UPD_WHO bigint,
    UPD_DATE timestamp,
    ISN_INVENTORY bigint,
    ID_CASE_EXTERNAL bigint,
    ORDER_BY_INVENTORY integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE NTFY_MSG_TEXT (
    ISN_NTFY_MSG_TEXT bigint NOT NULL,
    CODE varchar,
    MSG_MOMENT integer,
    MSG_TEXT varchar,
    MSG_ADDTEXT varchar,
    OPERATION_TAGS varchar,
    EXAMPLE_TEXT varchar,
    EXAMPLE_ADDTEXT varchar,
    PRIMARY KEY (ISN_NTFY_MSG_TEXT)
);

CREATE TABLE NTFY_OPERATION (
    CODE varchar NOT NULL,
    NAME varchar,
    KIND integer,
    MSG_HEADER varchar,
    MSG_TEXT varchar,
    MSG_EXTEND_TEXT varchar,
    MSG_EXTEND_TEXT2 varchar,
    NOTE varchar,
    PARENT_CODE varchar,
    LAYER integer,
    PRIMARY KEY (CODE)
);

CREATE TABLE NTFY_SYSTEM_PARAMS (
    SERVICE_ID varchar NOT NULL,
    SYSTEM_STATE integer,
    MAX_EVENT_COUNT integer,
    SERVICE_HOST varchar,
    SERVICE_PORT integer,
    SERVICE_NAME varchar,
    PRIMARY KEY (SERVICE_ID)
);

CREATE TABLE NTFY_USER_EMAIL (
    ISN_NTFY_USER_EMAIL bigint NOT NULL,
    ISN_USER bigint,
    EMAIL varchar,
    IS_ACTIVE integer,
    WEIGHT bigint,
    EXCLUDE_OPERATION varchar,
    PRIMARY KEY (ISN_NTFY_USER_EMAIL)
);

CREATE TABLE NUMCREATION (
    ISN_DOCGROUP bigint NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    ISN_NUM_BASE bigint NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE)
);

CREATE TABLE OBJ_TEMPLATE (
    ISN_OBJ_TEMPLATE bigint NOT NULL,
    ISN_USER bigint,
    CATEGORY varchar,
    NAME varchar,
    WEIGHT bigint,
    FORMAT varchar,
    PRIMARY KEY (ISN_OBJ_TEMPLATE)
);

CREATE TABLE ORGANIZATION_NORMALIZED (
    DUE_ORGANIZ varchar NOT NULL,
    ISN_ORGANIZ bigint,
    NAME varchar,
    NAME_FULLTEXT varchar,
    ORG_TYPE varchar,
    ORG_DESC varchar,
    SHORT_NAME varchar,
    EMAIL varchar,
    INN varchar,
    OGRN varchar,
    NOTE varchar,
    IS_DELETED integer,
    IS_NEW integer,
    TIMESTAMP timestamp,
    PRIMARY KEY (DUE_ORGANIZ)
);

CREATE TABLE ORGANIZ_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CLASSIF_NAME_SEARCH varchar,
    CITY varchar,
    ADDRESS varchar,
    ISN_REGION bigint,
    INN varchar,
    ISN_ADDR_CATEGORY bigint,
    ISN_ORGANIZ_TYPE bigint,
    DUE_REGION varchar,
    CODE varchar,
    SERTIFICAT varchar,
    LAW_ADRESS varchar,
    OKONH varchar,
    OKPO varchar,
    NEW_RECORD integer,
    MAIL_FOR_ALL integer,
    ZIPCODE varchar,
    FULLNAME varchar,
    OGRN varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    TERM_EXEC integer,
    TERM_EXEC_TYPE integer,
    ISN_GROUP_INVENTORY bigint,
    PRIMARY KEY (DUE)
);

CREATE TABLE ORG_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PACK_ITEMS (
    ISN_PACKITEM bigint NOT NULL,
    ISN_PACKAGE bigint,
    ORDER_NUM integer,
    ISN_DOC bigint,
    ISN_REF_SEND bigint,
    CONSISTS varchar,
    DOC_NAME varchar,
    PRIMARY KEY (ISN_PACKITEM)
);

CREATE TABLE PASS_STOP_LIST (
    ISN_PASS_STOP_LIST bigint NOT NULL,
    CLASSIF_NAME varchar,
    PRIMARY KEY (ISN_PASS_STOP_LIST)
);

CREATE TABLE POST_RANGE (
    ISN_POST_RANGE bigint NOT NULL,
    DUE_DEP varchar,
    POST_INDEX varchar,
    SERIAL integer,
    MIN_NUMBER integer,
    MAX_NUMBER integer,
    CURR_NUMBER integer,
    WEIGHT bigint,
    BLOCKED integer,
    FIRST_DATE timestamp,
    PRIMARY KEY (ISN_POST_RANGE)
);

CREATE TABLE PRINT_FILE_FORMAT (
    PRINT_FILE_FORMAT_ID integer NOT NULL,
    PRINT_FORM_ID integer,
    FORMAT integer,
    WEIGHT bigint,
    IS_DEFAULT integer,
    PRIMARY KEY (PRINT_FILE_FORMAT_ID)
);

CREATE TABLE PRINT_FORM (
    ID bigint NOT NULL,
    NAME varchar,
    UI_NAME varchar,
    DESCRIPTION varchar,
    KIND integer,
    PRINT_FORM_CATEGORY_ID integer,
    IS_DELETED integer,
    IS_DEFAULT integer,
    IS_PROTECTED integer,
    WEIGHT bigint,
    TEMPLATE_FILE_EXTENSION varchar,
    TEMPLATE_FILE_TIMESTAMP timestamp,
    PRIMARY KEY (ID)
);

CREATE TABLE PRINT_FORM_CATEGORY (
    PRINT_FORM_CATEGORY_ID integer NOT NULL,
    NAME varchar,
    DATA_TYPE varchar,
    LIST_FLAG integer,
    WEIGHT bigint,
    NOTE varchar,
    PRIMARY KEY (PRINT_FORM_CATEGORY_ID)
);

CREATE TABLE PRJ_DEFAULT (
    DEFAULT_ID varchar NOT NULL,
    DEFAULT_TYPE varchar,
    DESCRIPTION varchar,
    CLASSIF_ID integer,
    PRIMARY KEY (DEFAULT_ID)
);

CREATE TABLE PRJ_DEFAULT_VALUE (
    DUE varchar NOT NULL,
    DEFAULT_ID varchar NOT NULL,
    ISN_DOCGROUP bigint,
    VALUE varchar,
    PRIMARY KEY (DUE, DEFAULT_ID)
);

CREATE TABLE PRJ_EXEC (
    ISN_PRJ_EXEC bigint NOT NULL,
    ISN_PRJ bigint,
    DUE_PERSON varchar,
    ORDER_NUM integer,
    ORDERNUM integer,
    ADDINFO varchar,
    CAN_MANAGE_EXEC integer,
    CAN_WORK_WITH_PRJ integer,
    CAN_WORK_WITH_FILES integer,
    CAN_MANAGE_APPROVAL integer,
    CAN_MANAGE_PROCESS integer,
    CAN_MANAGE_ENDORSE integer,
    CAN_MANAGE_SIGN integer,
    FOLDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_PRJ_EXEC)
);

CREATE TABLE PRJ_FOLDER_ITEM (
    ISN_FOLDER_ITEM bigint NOT NULL,
    ISN_PRJ bigint,
    ISN_PRJ_VISA_SIGN bigint,
    ISN_FOLDER bigint,
    ISN_CABINET bigint,
    GREEN_FLAG integer,
    INS_WHO bigint,
    INS_DATE timestamp,
    ISN_PRJ_EXEC bigint,
    PRIMARY KEY (ISN_FOLDER_ITEM)
);

CREATE TABLE PRJ_FORUM (
    ISN_PRJ_FORUM bigint NOT NULL,
    ISN_PRJ bigint,
    THEME_TEXT varchar,
    FORUM_TEXT varchar,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    PRIMARY KEY (ISN_PRJ_FORUM)
);

CREATE TABLE PRJ_NUMCREATION (
    ISN_DOCGROUP bigint NOT NULL,
    YEAR_NUMBER integer NOT NULL,
    CURRENT_NUMBER integer NOT NULL,
    ISN_NUM_BASE bigint NOT NULL,
    FLAG_MAX integer,
    USER_ID varchar,
    LOCK_TIME timestamp,
    PRIMARY KEY (ISN_DOCGROUP, YEAR_NUMBER, CURRENT_NUMBER, ISN_NUM_BASE)
);

CREATE TABLE PRJ_RC (
    ISN_PRJ bigint NOT NULL,
    PRJ_DATE timestamp,
    DUE_DOCGROUP varchar,
    PRJ_YEAR integer,
    SECURLEVEL bigint,
    ANNOTAT varchar,
    PLAN_DATE timestamp,
    PRJ_STAGE integer,
    NOTE varchar,
    CURRENT_FLAG integer,
    FREE_NUM_SEARCH varchar,
    FREE_NUM varchar,
    ORDER_NUM integer,
    FILE_COUNT integer,
    ISN_NOMENKL bigint,
    DEL_AFTER_REG integer,
    APPLY_EDS integer,
    APPLY2_EDS integer,
    APPLY_EXEC_EDS integer,
    AUTO_REG integer,
    SPECIMEN varchar,
    CONSISTS varchar,
    PRJ_VERSION integer,
    ISN_PRJ_BATCH bigint,
    FILE_COUNT_VISIBLE integer,
    E_DOCUMENT integer,
    ISN_DOCVID bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    ISN_PRJ_STAGE bigint,
    TO_REG_DATE timestamp,
    PRIMARY KEY (ISN_PRJ)
);

CREATE TABLE PRJ_REF_RUBRIC (
    ISN_PRJ_REF_RUBRIC bigint NOT NULL,
    ISN_REF_PRJ bigint,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_PRJ_REF_RUBRIC)
);

CREATE TABLE PRJ_REF_SEND (
    ISN_PRJ_REF_SEND bigint NOT NULL,
    ISN_REF_DOC bigint,
    DUE_ORGANIZ varchar,
    DUE_DEP varchar,
    ISN_CITIZEN bigint,
    ISN_CONTACT bigint,
    SENDING_TYPE integer,
    SEND_PERSON varchar,
    CONSISTS varchar,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    ISN_DELIVERY bigint,
    E_ADDRESS varchar,
    ISN_ADDRESS bigint,
    PRIMARY KEY (ISN_PRJ_REF_SEND)
);

CREATE TABLE PRJ_RETURN (
    ISN_PRJ_RETURN bigint NOT NULL,
    ISN_PRJ bigint,
    REASON varchar,
    RETURN_DATE timestamp,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_PRJ_RETURN)
);

CREATE TABLE PRJ_STAGE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRJ_STAGE integer,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PRJ_VERSION (
    ISN_PRJ bigint NOT NULL,
    CURRENT_FLAG integer,
    PRJ_VERSION integer,
    PRIMARY KEY (ISN_PRJ)
);

CREATE TABLE PRJ_VISA_SIGN (
    ISN_PRJ_VISA_SIGN bigint NOT NULL,
    ISN_PRJ bigint,
    KIND integer,
    SIGN_TYPE integer,
    REP_DATE timestamp,
    DUE_PERSON varchar,
    DUE_PERSON_PARENT varchar,
    WAIT_FLAG integer,
    WEIGHT_SND bigint,
    TERM integer,
    TERM_FLAG integer,
    TERM_DATE timestamp,
    ISN_VISA_TYPE bigint,
    RECEIVE_DATE timestamp,
    REP_TEXT varchar,
    RESERVE_FOLDER_FLAG integer,
    NOTE varchar,
    WEIGHT bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PROT_COMMENT varchar,
    ALLOW_FILE_CHANGE integer,
    SYS_NOTE integer,
    PRIMARY KEY (ISN_PRJ_VISA_SIGN)
);

CREATE TABLE PROLONGATION (
    ISN_PROLONGATION bigint NOT NULL,
    ISN_RESOLUTION bigint,
    ISN_LINKED_DOC bigint,
    ISN_PROLONGATION_REASON bigint,
    PLAN_DATE timestamp,
    PREV_PLAN_DATE timestamp,
    DUE_DEP varchar,
    LINKED_NUM varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_PROLONGATION)
);

CREATE TABLE PROLONGATION_REASON_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE PROT (

);

CREATE TABLE PROT_FILE_SSCAN (
    ISN_PROT bigint NOT NULL,
    NUM_PP integer NOT NULL,
    SCAN_NUM integer,
    NAME_FILE varchar,
    STATUS_FILE integer,
    CNT_LIST_FILE integer,
    DATE_DEL timestamp,
    ISN_DEL bigint,
    PRIMARY KEY (ISN_PROT, NUM_PP)
);

CREATE TABLE PROT_INFO (
    ISN_PROT_INFO bigint NOT NULL,
    INFO varchar,
    PRIMARY KEY (ISN_PROT_INFO)
);

CREATE TABLE PROT_NAME (

);

CREATE TABLE PROT_STREAM_SCAN (
    ISN_PROT bigint NOT NULL,
    ISN_RC bigint,
    KIND_RC integer,
    DATE_PRINT timestamp,
    ISN_USER_BARCODE bigint,
    DATE_SCAN timestamp,
    ISN_USER_SCAN bigint,
    CNT_LIST integer,
    CNT_SC_T integer,
    CNT_SC_G integer,
    CNT_READY_T integer,
    CNT_READY_G integer,
    CNT_DEL_T integer,
    CNT_DEL_G integer,
    CNT_ATT_T integer,
    CNT_ATT_G integer,
    CNT_NATT_T integer,
    CNT_NATT_G integer,
    CNT_SAVE_NATT_T integer,
    CNT_SAVE_NATT_G integer,
    CLOSE_PROT integer,
    LOCK_FLAG integer,
    NOTE varchar,
    DATE_WRITE_DB timestamp,
    EHD_DOCTYPE varchar,
    PRIMARY KEY (ISN_PROT)
);

CREATE TABLE READ_PROT (
    REF_ISN bigint NOT NULL,
    USER_ISN bigint NOT NULL,
    TABLE_ID varchar NOT NULL,
    TIME_STAMP timestamp,
    PRIMARY KEY (REF_ISN, USER_ISN, TABLE_ID)
);

CREATE TABLE REESTRTYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    ISN_ADDR_CATEGORY bigint,
    ISN_DELIVERY bigint,
    FLAG_TYPE integer,
    EMERGENCY varchar,
    IMPOTANCE varchar,
    GROUP_MAIL integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE REESTR_NEW (
    ISN_REESTR bigint NOT NULL,
    ISN_REESTR_TYPE bigint,
    FREE_NUM varchar,
    ISN_DELIVERY bigint,
    SEND_DATE timestamp,
    REESTR_YEAR integer,
    STATUS integer,
    TAKE_CODES integer,
    NOTE varchar,
    INS_WHO bigint,
    INS_DATE timestamp,
    IS_PERSONAL integer,
    NUMCREATION_FLAG integer,
    RTM varchar,
    ISN_USER bigint,
    DUE_EXPEDITION varchar,
    PACKAGE_CNT integer,
    DOC_CNT integer,
    PRIMARY KEY (ISN_REESTR)
);

CREATE TABLE REF_ACCESS_CARD (
    ISN_REF_DOC bigint NOT NULL,
    DUE varchar NOT NULL,
    KIND_DOC integer,
    DATE_CARD timestamp,
    CONTROL_STATE integer,
    ISN_RESOLUTION bigint,
    HOLD integer,
    PRIMARY KEY (ISN_REF_DOC, DUE)
);

CREATE TABLE REF_CONTEXT (

);

CREATE TABLE REF_CORRESP (
    ISN_REF_CORRESP bigint NOT NULL,
    ISN_DOC_INP bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    CORRESP_KIND integer,
    CORRESP_NUM_SEARCH varchar,
    CORRESP_DATE timestamp,
    CORRESP_SIGN_SEARCH varchar,
    TEL_NUM varchar,
    ANNOTAT varchar,
    CONSISTS varchar,
    NOTE varchar,
    DOC_NAME varchar,
    ISN_CONTACT bigint,
    ORDERNUM integer,
    SENDER_FLAG integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_CORRESP)
);

CREATE TABLE REF_FILE (
    ISN_REF_FILE bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    CATEGORY varchar,
    ISN_USER_LOCK bigint,
    ISN_USER_EDIT bigint,
    SECURLEVEL bigint,
    NAME varchar,
    FILESIZE integer,
    DESCRIPTION varchar,
    LOCK_FLAG integer,
    SCAN_NUM integer,
    EDS_CNT integer,
    GR_STORAGE integer,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    DONTDEL_FLAG integer,
    ISN_USER_DONTDEL bigint,
    IS_HIDDEN integer,
    APPLY_EDS integer,
    SEND_ENABLED integer,
    ISN_FILELINK bigint,
    UPD_CONTENT_DATE timestamp,
    ACCESS_MODE integer,
    ISN_FILE_TYPE bigint,
    TAG varchar,
    ISN_REF_FILE_BATCH bigint,
    ISN_OBJECT bigint,
    REF_FILE_TYPE integer,
    VERSION_NUM integer,
    VERSION_NOTE varchar,
    ISN_FILE_CATEGORY bigint,
    LOCK_DATE timestamp,
    IS_CURRENT integer,
    PAGES_CNT integer,
    PAGE_SIZE integer,
    PRIMARY KEY (ISN_REF_FILE)
);

CREATE TABLE REF_FILE_ACCESS (
    ISN_REF_FILE_ACCESS bigint NOT NULL,
    ISN_REF_FILE bigint,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_REF_FILE_ACCESS)
);

CREATE TABLE REF_FILE_EDS (
    ISN_REF_FILE_EDS bigint NOT NULL,
    ISN_REF_FILE bigint,
    CERTIFICATE_OWNER varchar,
    SIGNING_DATE timestamp,
    ISN_USER bigint,
    ISN_SIGN_KIND bigint,
    DUE_PERSON varchar,
    SIGN_TEXT varchar,
    EDS_HASH_STATUS integer,
    EDS_CERT_STATUS varchar,
    EDS_STATUS_TIME timestamp,
    MIPA_DIGEST_ID bigint,
    MIPA_VALIDITY integer,
    MIPA_AUTHORITY integer,
    MIPA_AUTHORITY_CHECKER bigint,
    MIPA_AUTHORITY_TIME timestamp,
    PRIMARY KEY (ISN_REF_FILE_EDS)
);

CREATE TABLE REF_FILE_VERSION (
    ISN_REF_DOC bigint NOT NULL,
    PRIMARY KEY (ISN_REF_DOC)
);

CREATE TABLE REF_LETTER (
    ISN_REF_LETTER bigint NOT NULL,
    ISN_DOC_INP bigint,
    ISN_CITIZEN bigint,
    TEL_NUM varchar,
    NEEDANSWER integer,
    ORDERNUM integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_LETTER)
);

CREATE TABLE REF_LINK (
    ISN_REF_LINK bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    ISN_CLLINK bigint,
    LINKED_NUM varchar,
    ISN_LINKED_DOC bigint,
    ORDERNUM integer,
    REG_COUNT integer,
    URL_STR varchar,
    TRANSPARENT integer,
    TRANSPARENT_PARE integer,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    DELETED integer,
    KIND_LINKED_DOC integer,
    PRIMARY KEY (ISN_REF_LINK)
);

CREATE TABLE REF_RUBRIC (
    ISN_REF_RUBRIC bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    DUE_RUBRIC varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_RUBRIC)
);

CREATE TABLE REF_SEND (
    ISN_REF_SEND bigint NOT NULL,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    ISN_CITIZEN bigint,
    DUE_DEP varchar,
    ISN_REESTR bigint,
    SEND_PERSON varchar,
    ISN_DELIVERY bigint,
    BLANK_NUM varchar,
    CONSISTS varchar,
    NOTE varchar,
    SEND_DATE timestamp,
    ANSWER integer,
    SENDING_TYPE integer,
    FLAG_ORIGINAL integer,
    ISN_CONTACT bigint,
    ISN_SENDUSER bigint,
    ORDERNUM integer,
    REG_N varchar,
    REG_DATE timestamp,
    ISN_MESSAGE bigint,
    ISN_ADDRESS bigint,
    DUE_SENDING_DEP varchar,
    E_ADDRESS varchar,
    ANSWER_DATE timestamp,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_SEND)
);

CREATE TABLE REF_SOISP (
    ISN_REF_SOISP bigint NOT NULL,
    ISN_DOC_OUT bigint,
    DUE_ORGANIZ varchar,
    SOISP_NUM varchar,
    SOISP_DATE timestamp,
    SOISP_PERSON varchar,
    ISN_CONTACT bigint,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_SOISP)
);

CREATE TABLE REF_UFOLDER (
    ISN_REF_UFOLDER bigint NOT NULL,
    ISN_REF_DOC bigint NOT NULL,
    CREATE_DATE timestamp,
    NOTE varchar,
    PRIMARY KEY (ISN_REF_UFOLDER, ISN_REF_DOC)
);

CREATE TABLE REF_VISA (
    ISN_REF_VISA bigint NOT NULL,
    ISN_DOC_OUT bigint,
    DUE_PERSON varchar,
    VISA_DATE timestamp,
    NOTE varchar,
    ORDERNUM integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REF_VISA)
);

CREATE TABLE REGION_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    CODE integer,
    COD_OKATO varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE REMINDER (
    ISN_REMINDER bigint NOT NULL,
    ISN_REPLY bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    REMINDER_TEXT varchar,
    READ_DATE timestamp,
    READ_WHO integer,
    PRIMARY KEY (ISN_REMINDER)
);

CREATE TABLE REPEAT_RES (
    ISN_REPEAT_RES bigint NOT NULL,
    ISN_RESOLUTION bigint,
    ISN_ACTIVE_RESOLUTION bigint,
    INTERVAL_TYPE integer,
    INTERVAL_SUBTYPE integer,
    BASE_DATE timestamp,
    REPEAT_DATE timestamp,
    IS_WORKDAY integer,
    DAY_NUMBER integer,
    WEEK_NUMBER integer,
    MONTH_NUMBER integer,
    WEEK_DAYS varchar,
    EXPIRE_DATE timestamp,
    REPEAT_COUNT integer,
    PLAN_INTERVAL_SUBTYPE integer,
    PLAN_IS_WORKDAY integer,
    PLAN_DAY_NUMBER integer,
    PLAN_WEEK_NUMBER integer,
    PLAN_MONTH_NUMBER integer,
    PLAN_WEEK_DAYS varchar,
    REPEAT_PLAN_DATE timestamp,
    PRIMARY KEY (ISN_REPEAT_RES)
);

CREATE TABLE REPLY (
    ISN_REPLY bigint NOT NULL,
    ISN_RESOLUTION bigint,
    DUE varchar,
    MAIN_FLAG integer,
    ORDER_EXEC integer,
    IS_CABINET integer,
    REMINDER_TOTAL integer,
    REMINDER_UNREAD integer,
    RECEPT_DATE timestamp,
    NOTE varchar,
    PLAN_DATE timestamp,
    REPLY_DATE timestamp,
    DELTA_DATE integer,
    REPLY_TEXT varchar,
    ISN_STATUS_REPLY bigint,
    ISN_LINKED_DOC bigint,
    INTERIM_ACCEPTED integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (ISN_REPLY)
);

CREATE TABLE REPORT_CLAIM (
    ISN_REPORT_CLAIM bigint NOT NULL,
    ISN_USER bigint,
    REPORT_NAME varchar,
    REPORT_STATUS integer,
    START_DATETIME timestamp,
    FREQUENCY integer,
    TERMINATION_DATE timestamp,
    WEEK_MONTH_DAYS varchar,
    MONTH_DATES varchar,
    ISN_REQUEST bigint,
    LAST_EXEC_DATETIME timestamp,
    PRIMARY KEY (ISN_REPORT_CLAIM)
);

CREATE TABLE REPORT_RESULT (
    ISN_REPORT_RESULT bigint NOT NULL,
    ISN_REPORT_CLAIM bigint,
    ISN_USER bigint,
    REPORT_NAME varchar,
    REPORT_STATUS varchar,
    CREATED_AT timestamp,
    FILE_SIZE integer,
    READ_FLAG integer,
    PRIMARY KEY (ISN_REPORT_RESULT)
);

CREATE TABLE RESOLUTION (
    ISN_RESOLUTION bigint NOT NULL,
    ISN_PARENT_RESOLUTION bigint,
    ISN_REF_DOC bigint,
    KIND_DOC integer,
    LAYER integer,
    DUE varchar,
    RESOLUTION_DATE timestamp,
    SEND_DATE timestamp,
    PLAN_DATE timestamp,
    INTERIM_DATE timestamp,
    FACT_DATE timestamp,
    DELTA_DATE integer,
    ISN_CATEGORY bigint,
    KIND_RESOLUTION integer,
    ITEM_NUMBER varchar,
    DUE_CONTROLLER varchar,
    ACCEPT_CONTROL integer,
    CONTROL_STATE integer,
    CONFIDENTIONAL integer,
    CASCADE_CONTROL integer,
    ISN_STATUS_EXEC bigint,
    NOTE varchar,
    APPROVED integer,
    RESOLUTION_TEXT varchar,
    SUMMARY varchar,
    RESUME varchar,
    ISN_RESPRJ_PRIORITY bigint,
    RESPRJ_STATUS bigint,
    INS_DATE timestamp,
    INS_WHO bigint,
    UPD_DATE timestamp,
    WEIGHT bigint,
    CYCLE varchar,
    LEFT_REZOLUTION integer,
    NOTIFY_AUTHOR integer,
    CONTROL_DUTY_FLAG integer,
    ISN_REPEAT_RES bigint,
    CASCADE_EXTENSION integer,
    DELETED integer,
    PRIMARY KEY (ISN_RESOLUTION)
);

CREATE TABLE RESOLUTION_CARD (
    ISN_RESOLUTION bigint NOT NULL,
    DUE varchar NOT NULL,
    PRIMARY KEY (ISN_RESOLUTION, DUE)
);

CREATE TABLE RESOLUTION_CATEGORY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PLAN_COUNT_FLAG integer,
    PLAN_DAY_COUNT integer,
    PLAN_DAY_TYPE integer,
    PLAN_PROTECTED integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RESPRJ_PRIORITY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RESPRJ_STATUS_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE RUBRIC_CL (
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE varchar NOT NULL,
    ISN_NODE bigint,
    IS_NODE integer,
    ISN_HIGH_NODE bigint,
    PARENT_DUE varchar,
    RUBRIC_CODE varchar,
    CODE varchar,
    FULLNAME varchar,
    PRIMARY KEY (DUE)
);

CREATE TABLE SECURITY_CL (
    WEIGHT bigint,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    SECURLEVEL bigint NOT NULL,
    GRIF_NAME varchar,
    EDS_FLAG integer,
    ENCRYPT_FLAG integer,
    SEC_INDEX varchar,
    CONFIDENTIONAL integer,
    INS_DATE timestamp,
    UPD_DATE timestamp,
    INS_WHO bigint,
    UPD_WHO bigint,
    PRIMARY KEY (SECURLEVEL)
);

CREATE TABLE SEND_PACKAGE (
    ISN_PACKAGE bigint NOT NULL,
    ISN_REESTR bigint,
    ORDER_NUM integer,
    ISN_CITIZEN bigint,
    DUE_ORGANIZ varchar,
    SEND_PERSON varchar,
    IMPOTANCE varchar,
    EMERGENCY varchar,
    ISN_DOPADDR bigint,
    BAR_CODE varchar,
    NOTE varchar,
    ISN_ADDRESS bigint,
    PRIMARY KEY (ISN_PACKAGE)
);

CREATE TABLE SEV_ASSOCIATION (
    OBJECT_ID varchar NOT NULL,
    OBJECT_NAME varchar NOT NULL,
    GLOBAL_ID varchar,
    OWNER_ID varchar,
    SENDER_ID varchar,
    PRIMARY KEY (OBJECT_ID, OBJECT_NAME)
);

CREATE TABLE SEV_CHANNEL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    EMAIL_PROFILE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_COLLISION (
    COLLISION_CODE bigint NOT NULL,
    REASON_NUM integer,
    COLLISION_NAME varchar,
    RESOLVE_TYPE integer,
    DEFAULT_RESOLVE_TYPE integer,
    ALLOWED_RESOLVE_TYPES varchar,
    PRIMARY KEY (COLLISION_CODE)
);

CREATE TABLE SEV_PARTICIPANT (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE_ORGANIZ varchar,
    ISN_CHANNEL bigint,
    ADDRESS varchar,
    CRYPT integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_PARTICIPANT_RULE (
    ISN_PARTICIPANT bigint NOT NULL,
    ISN_RULE bigint NOT NULL,
    ORDERNUM integer,
    PRIMARY KEY (ISN_PARTICIPANT, ISN_RULE)
);

CREATE TABLE SEV_REPORT (
    ISN_REPORT bigint NOT NULL,
    ISN_DOC bigint,
    KIND_DOC integer,
    DUE_ORGANIZ varchar,
    ISN_REPORT_EVENT bigint,
    EVENT_DATE timestamp,
    ISN_RESOLUTION bigint,
    RETURN_ID varchar,
    ISN_CITIZEN bigint,
    PRIMARY KEY (ISN_REPORT)
);

CREATE TABLE SEV_REPORT_EVENT (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_RULE (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    RULE_KIND integer,
    DUE_DOCGROUP varchar,
    DUE_DEP varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SEV_SUBSCRIBE (
    ISN_SUBSCRIBE bigint NOT NULL,
    ISN_DOC bigint,
    DUE_OWNER_ORGANIZ varchar,
    PARTICIPANT_ISN bigint,
    RETURN_ID varchar,
    EDMS_NAME varchar,
    EDMS_VERSION varchar,
    EDMS_UID varchar,
    DOC_UID varchar,
    DOC_VERSION_UID varchar,
    DOC_NUMBER varchar,
    DOC_DATE timestamp,
    DOC_GROUP varchar,
    DOC_GROUP_UID varchar,
    SUBSCRIPTIONS varchar,
    HASH varchar,
    TASKS_UIDS varchar,
    VISA_SIGN_UIDS varchar,
    PRIMARY KEY (ISN_SUBSCRIBE)
);

CREATE TABLE SEV_SYNC_REPORT (
    ISN_SEV_SYNC_REPORT bigint NOT NULL,
    ISN_PARTICIPANT bigint,
    FILE_SYNC_DATE timestamp,
    PRIMARY KEY (ISN_SEV_SYNC_REPORT)
);

CREATE TABLE SHABLON_DETAIL (
    ISN_SHABLON_DETAIL bigint NOT NULL,
    ISN_LCLASSIF bigint,
    DUE varchar,
    ELEMENT varchar,
    CONSTR_TYPE varchar,
    PRIMARY KEY (ISN_SHABLON_DETAIL)
);

CREATE TABLE SIGN_KIND_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    SIGN_TEXT varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE SRCH_AR_HIER (
    HIER_KIND integer NOT NULL,
    HIER_NAME varchar,
    HIER_USAGE varchar,
    PRIMARY KEY (HIER_KIND)
);

CREATE TABLE SRCH_CATEGORY (
    ISN_NODE bigint NOT NULL,
    ISN_HIGH_NODE bigint,
    LAYER integer,
    IS_NODE integer,
    WEIGHT bigint,
    DUE varchar,
    KIND integer,
    CLASSIF_NAME varchar,
    ISN_CRITERY bigint,
    PROTECTED integer,
    DELETED integer,
    PRIMARY KEY (ISN_NODE)
);

CREATE TABLE SRCH_CRITERY (
    ISN_CRITERY bigint NOT NULL,
    UOD varchar,
    UOD_PROP varchar,
    TREE_LABEL varchar,
    FORM_LABEL varchar,
    CRITERY_NAME varchar,
    KIND integer,
    PRIMARY KEY (ISN_CRITERY)
);

CREATE TABLE SRCH_GROUP (
    ISN_GROUP bigint NOT NULL,
    NAME varchar,
    WEIGHT bigint,
    ALLOWED_FOR_ALL integer,
    PROTECTED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_GROUP)
);

CREATE TABLE SRCH_GROUP_ITEM (
    ISN_GROUP bigint NOT NULL,
    ISN_REQUEST bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (ISN_GROUP, ISN_REQUEST)
);

CREATE TABLE SRCH_REQUEST (
    ISN_REQUEST bigint NOT NULL,
    REQUEST_NAME varchar,
    SRCH_KIND_NAME varchar,
    PERSONAL integer,
    UTILITY_KIND integer,
    PROTECTED integer,
    CUSTOMIZATION integer,
    PARAMS varchar,
    AUTO_DISTRIBUTE integer,
    PRIMARY KEY (ISN_REQUEST)
);

CREATE TABLE SRCH_REQ_DESC (
    ISN_REQUEST bigint NOT NULL,
    CRITERY_NAME varchar NOT NULL,
    VALUE varchar,
    DISP_VALUE varchar,
    RX_POS integer,
    RY_POS integer,
    R_HEIGHT integer,
    LX_POS integer,
    LY_POS integer,
    L_HEIGHT integer,
    L_WIDTH integer,
    TAB_ORDER integer,
    PRIMARY KEY (ISN_REQUEST, CRITERY_NAME)
);

CREATE TABLE SRCH_VIEW (
    ISN_VIEW bigint NOT NULL,
    SRCH_KIND_NAME varchar,
    VIEW_NAME varchar,
    PERSONAL integer,
    PROTECTED integer,
    CUSTOMIZATION integer,
    BASE_CONTROL varchar,
    SORT_DIRECTION integer,
    PARAMS varchar,
    ORDERBY varchar,
    PAGE_SIZE integer,
    AUTO_REFRESH integer,
    HEIGHT integer,
    AUTO_SAVE_SORT integer,
    PRIMARY KEY (ISN_VIEW)
);

CREATE TABLE SRCH_VIEW_DESC (
    ISN_VIEW_DESC bigint NOT NULL,
    ISN_VIEW bigint,
    ORDERNUM integer,
    ROW_NUM integer,
    COLUMN_NUM integer,
    LABEL varchar,
    BLOCK_ID varchar,
    PARAMS varchar,
    PRIMARY KEY (ISN_VIEW_DESC)
);

CREATE TABLE SSTU_DECISION_HISTORY (
    ISN_SSTU_DECISION_HISTORY bigint NOT NULL,
    ISN_DOC bigint,
    ISN_REF_RUBRIC bigint,
    REF_RUBRIC_VALUE varchar,
    BRIRARIA_SSTU_STATUS varchar,
    BRIRARIA_SSTU_ACTIONS integer,
    BRIRARIA_SSTU_NO_REPLY timestamp,
    BRIRARIA_SSTU_ITEM integer,
    BRIRARIA_SSTU_ORGANIZ varchar,
    BRIRARIA_SSTU_NEED_REPORT integer,
    BRIRARIA_SSTU_SEND_REPORT varchar,
    BRIRARIA_SSTU_BATCH varchar,
    BRIRARIA_SSTU_LINK varchar,
    TRANSFER varchar,
    DEPARTMENT_ID varchar,
    UPD_DATE timestamp,
    UPD_WHO bigint,
    UPLOAD_SSTU_DATE timestamp,
    DOWNLOAD_SSTU_DATE timestamp,
    PRIMARY KEY (ISN_SSTU_DECISION_HISTORY)
);

CREATE TABLE STATUS_EXEC_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE STATUS_REPLY_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    INTERIM_ACCEPTED integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE STTEXT (
    ISN_STTEXT bigint NOT NULL,
    ISN_STTEXT_LIST bigint,
    CODE varchar,
    STTEXT varchar,
    WEIGHT bigint,
    PRIMARY KEY (ISN_STTEXT)
);

CREATE TABLE STTEXT_CONTROL (
    ISN_USER bigint NOT NULL,
    CONTROL_ID varchar NOT NULL,
    ISN_STTEXT_LIST bigint,
    PRIMARY KEY (ISN_USER, CONTROL_ID)
);

CREATE TABLE STTEXT_LIST (
    ISN_STTEXT_LIST bigint NOT NULL,
    ISN_USER bigint,
    LIST_NAME varchar,
    REF_ISN_STTEXT_LIST bigint,
    ALL_FLAG integer,
    WEIGHT bigint,
    PRIMARY KEY (ISN_STTEXT_LIST)
);

CREATE TABLE SYS_PARMS (
    ISN_USER_OWNER bigint NOT NULL,
    DBMS varchar,
    PRIMARY KEY (ISN_USER_OWNER)
);

CREATE TABLE TEMP_RC (
    ISN_TEMP_RC bigint NOT NULL,
    ISL_SID bigint,
    OPERATION_KEY varchar,
    EXPIRATION_DATE timestamp,
    INS_WHO bigint,
    INS_DATE timestamp,
    PRIMARY KEY (ISN_TEMP_RC)
);

CREATE TABLE UFOLDER (
    ISN_REF_UFOLDER bigint NOT NULL,
    ISN_HIGH_UFOLDER bigint,
    ISN_USER bigint,
    FOLDER_KIND integer,
    FOLDER_NAME varchar,
    COMMENTR varchar,
    QUANTITY integer,
    CREATE_DATE timestamp,
    EDIT_DATE timestamp,
    PRIMARY KEY (ISN_REF_UFOLDER)
);

CREATE TABLE UFOLDER_ACCESS (
    ISN_UFOLDER_ACCESS bigint NOT NULL,
    ISN_UFOLDER bigint,
    ISN_GRANTEE bigint,
    ISN_USER bigint,
    CAN_READ integer,
    CAN_UPDATE integer,
    CAN_DELETE integer,
    CAN_ADMIN integer,
    PRIMARY KEY (ISN_UFOLDER_ACCESS)
);

CREATE TABLE USERCARD (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    HOME_CARD integer,
    FUNCLIST varchar,
    PRIMARY KEY (ISN_LCLASSIF, DUE)
);

CREATE TABLE USERDEP (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    WEIGHT bigint,
    DEEP integer,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE, FUNC_NUM)
);

CREATE TABLE USERSECUR (
    SECURLEVEL bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (SECURLEVEL, ISN_LCLASSIF)
);

CREATE TABLE USER_AUDIT (
    ISN_EVENT bigint NOT NULL,
    ISN_USER bigint,
    ISN_WHO bigint,
    EVENT_DATE timestamp,
    DESCRIPTION varchar,
    PRIMARY KEY (ISN_EVENT)
);

CREATE TABLE USER_AUTH_EXTERNAL_ID (
    ISN_EXTERNAL_ID bigint NOT NULL,
    ISN_LCLASSIF bigint,
    EXTERNAL_TYPE varchar,
    EXTERNAL_ID varchar,
    PRIMARY KEY (ISN_EXTERNAL_ID)
);

CREATE TABLE USER_CABINET (
    ISN_CABINET bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    FOLDERS_AVAILABLE varchar,
    ORDER_WORK integer,
    HOME_CABINET integer,
    HIDE_INACCESSIBLE integer,
    HIDE_INACCESSIBLE_PRJ integer,
    IS_ASSISTANT integer,
    DEPARTMENT_DUE varchar,
    PRIMARY KEY (ISN_CABINET, ISN_LCLASSIF)
);

CREATE TABLE USER_CARD_DOCGROUP (
    ISN_LCLASSIF bigint NOT NULL,
    DUE_CARD varchar NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE_CARD, DUE, FUNC_NUM)
);

CREATE TABLE USER_CERTIFICATE (
    ISN_USER bigint NOT NULL,
    SIGN_CERT varchar,
    ENC_CERT varchar,
    SIGN_MAIL_CERT varchar,
    ENC_MAIL_CERT varchar,
    PRIMARY KEY (ISN_USER)
);

CREATE TABLE USER_CERT_PROFILE (
    ISN_CERT_PROFILE bigint NOT NULL,
    ISN_USER bigint,
    ID_CERTIFICATE varchar,
    PRIMARY KEY (ISN_CERT_PROFILE)
);

CREATE TABLE USER_CL (
    ISN_LCLASSIF bigint NOT NULL,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    DUE_DEP varchar,
    TECH_DUE_DEP varchar,
    ID_CERTIFICATE varchar,
    SURNAME_PATRON varchar,
    USERTYPE integer,
    ORACLE_ID varchar,
    AV_SYSTEMS varchar,
    ADM_SYSTEMS varchar,
    DELO_RIGHTS varchar,
    STREAM_SCAN_RIGHTS varchar,
    ARCHIVE_RIGTHS varchar,
    TECH_RIGHTS varchar,
    NOTE2 varchar,
    PASSWORD_DATE timestamp,
    IS_SECUR_ADM integer,
    IS_PASSWORD integer,
    LOGIN_ATTEMPTS integer,
    UNRESTRICTED_ACCESS integer,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE USER_DOCGROUP_ACCESS (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, DUE)
);

CREATE TABLE USER_EDIT_ORG_TYPE (
    ISN_USER bigint NOT NULL,
    ISN_ORG_TYPE bigint NOT NULL,
    PRIMARY KEY (ISN_USER, ISN_ORG_TYPE)
);

CREATE TABLE USER_FILESECUR (
    SECURLEVEL bigint NOT NULL,
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (SECURLEVEL, ISN_LCLASSIF)
);

CREATE TABLE USER_HISTORY (
    ISN_LCLASSIF bigint NOT NULL,
    ISN_OBJ bigint NOT NULL,
    KIND_OBJ integer NOT NULL,
    OPERATION varchar NOT NULL,
    LAST_ACCESS_TIME timestamp,
    PRIMARY KEY (ISN_LCLASSIF, ISN_OBJ, KIND_OBJ, OPERATION)
);

CREATE TABLE USER_LISTS (
    ISN_LIST bigint NOT NULL,
    NAME varchar,
    ISN_LCLASSIF bigint,
    CLASSIF_ID integer,
    WEIGHT bigint,
    REF_ISN_LIST bigint,
    ALL_FLAG integer,
    LIST_KIND integer,
    CAN_EDIT integer,
    CAN_DELETE integer,
    PRIMARY KEY (ISN_LIST)
);

CREATE TABLE USER_ORGANIZ (
    ISN_LCLASSIF bigint NOT NULL,
    DUE varchar NOT NULL,
    FUNC_NUM integer NOT NULL,
    WEIGHT bigint,
    PRIMARY KEY (ISN_LCLASSIF, DUE, FUNC_NUM)
);

CREATE TABLE USER_PARMS (
    ISN_USER_OWNER bigint NOT NULL,
    PARM_NAME varchar NOT NULL,
    PARM_GROUP integer,
    PARM_VALUE varchar,
    PRIMARY KEY (ISN_USER_OWNER, PARM_NAME)
);

CREATE TABLE USER_REQUEST (
    ISN_USER bigint NOT NULL,
    ISN_REQUEST bigint NOT NULL,
    WEIGHT bigint,
    PARAMS varchar,
    SRCH_KIND_NAME varchar,
    PRIMARY KEY (ISN_USER, ISN_REQUEST)
);

CREATE TABLE USER_RIGHT_DOCGROUP (
    ISN_LCLASSIF bigint NOT NULL,
    FUNC_NUM integer NOT NULL,
    DUE varchar NOT NULL,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, FUNC_NUM, DUE)
);

CREATE TABLE USER_SRCH_GROUP (
    ISN_USER bigint NOT NULL,
    ISN_GROUP bigint NOT NULL,
    PRIMARY KEY (ISN_USER, ISN_GROUP)
);

CREATE TABLE USER_TECH (
    ISN_LCLASSIF bigint NOT NULL,
    FUNC_NUM integer NOT NULL,
    DUE varchar NOT NULL,
    CLASSIF_ID integer,
    ALLOWED integer,
    PRIMARY KEY (ISN_LCLASSIF, FUNC_NUM, DUE)
);

CREATE TABLE USER_VIEW (
    ISN_USER bigint NOT NULL,
    ISN_VIEW bigint NOT NULL,
    WEIGHT bigint,
    SRCH_KIND_NAME varchar,
    PRIMARY KEY (ISN_USER, ISN_VIEW)
);

CREATE TABLE VISA_TYPE_CL (
    ISN_LCLASSIF bigint NOT NULL,
    WEIGHT bigint,
    CLASSIF_NAME varchar,
    PROTECTED integer,
    DELETED integer,
    NOTE varchar,
    IS_NODE integer,
    IS_FINAL integer,
    STATUS varchar,
    NOTE_REQUIRED integer,
    COLOR varchar,
    PRIMARY KEY (ISN_LCLASSIF)
);

CREATE TABLE WAPI_SESSION (
    ISL_SID bigint NOT NULL,
    SID varchar,
    UISN bigint,
    LOGIN_TIME timestamp,
    LAST_REQUEST_TIME timestamp,
    EXPIRATION_TIME timestamp,
    DB_SPID varchar,
    TOKEN varchar,
    PRIMARY KEY (ISL_SID)
);

CREATE TABLE WAPI_SESSION_STORE (
    ISL_SID bigint NOT NULL,
    VALUE_ID varchar NOT NULL,
    VALUE varchar,
    PRIMARY KEY (ISL_SID, VALUE_ID)
);

CREATE TABLE WF_INSTANCE (
    ISN_INSTANCE integer NOT NULL,
    ISN_SERVICE integer,
    INSTANCE_ID bytea,
    ISN_PROCESS_TYPE integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    STATE integer,
    MESSAGE varchar,
    REQUESTED_ACTION integer,
    DELETE_COMPLETED integer,
    PARAMS varchar,
    INS_WHO integer,
    PRIMARY KEY (ISN_INSTANCE)
);

CREATE TABLE WF_INSTANCE_STATE (
    STATE_ID bytea NOT NULL,
    ISN_INSTANCE integer,
    IS_SCOPE_STATE integer,
    STATUS integer,
    ERR_MESSAGE varchar,
    IS_BLOCKED integer,
    NEXT_TIMER timestamp,
    STATE_DATA bytea,
    PRIMARY KEY (STATE_ID)
);

CREATE TABLE WF_LIBRARY (
    ISN_LIBRARY integer NOT NULL,
    STRONG_NAME varchar,
    LIBRARY_CONTENTS bytea,
    STATE integer,
    PRIMARY KEY (ISN_LIBRARY)
);

CREATE TABLE WF_PROCESS_CONFIG (
    ISN_PROCESS_CONFIG integer NOT NULL,
    ISN_SERVICE integer,
    ISN_PROCESS_TYPE integer,
    KIND_OBJECT integer,
    CONTENTS varchar,
    MANUAL_START integer,
    PRIMARY KEY (ISN_PROCESS_CONFIG)
);

CREATE TABLE WF_PROCESS_TYPE (
    ISN_PROCESS_TYPE integer NOT NULL,
    ISN_LIBRARY integer,
    PROCESS_TYPE_NAME varchar,
    PROCESS_TYPE_DESCRIPTION varchar,
    DELETE_COMPLETED integer,
    INSTANCE_LIMIT_TYPE integer,
    KIND_OBJECT varchar,
    DELETED integer,
    NOTE varchar,
    META varchar,
    START_FORM varchar,
    PRIMARY KEY (ISN_PROCESS_TYPE)
);

CREATE TABLE WF_SERVICE (
    ISN_SERVICE integer NOT NULL,
    DISPLAY_NAME varchar,
    STATE integer,
    ENABLED integer,
    SERVICE_HOST varchar,
    SERVICE_PORT integer,
    PRIMARY KEY (ISN_SERVICE)
);

CREATE TABLE WF_SUBSCRIPTION (
    ISN_INSTANCE integer NOT NULL,
    SUBSCRIPTION_ID varchar NOT NULL,
    KIND_EVENT integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAG varchar,
    STATE integer,
    ISN_LAST_SENT_EVENT integer,
    PRIMARY KEY (ISN_INSTANCE, SUBSCRIPTION_ID)
);

CREATE TABLE WF_SUBSCRIPTION_EVENT (
    ISN_INSTANCE integer NOT NULL,
    SUBSCRIPTION_ID varchar NOT NULL,
    ISN_EVENT integer NOT NULL,
    KIND_EVENT integer,
    KIND_OBJECT integer,
    OBJECT_ID varchar,
    DUE_DOCGROUP varchar,
    FLAGS varchar,
    PRIMARY KEY (ISN_INSTANCE, SUBSCRIPTION_ID, ISN_EVENT)
);

-- Sequences of keys (ISN) named by the code.
CREATE SEQUENCE SEQ_ACQUAINTANCE START 1000;
CREATE SEQUENCE SEQ_BUF START 1000;
CREATE SEQUENCE SEQ_CLASSIF START 1000;
CREATE SEQUENCE SEQ_DOCPRJ_RC START 1000;
CREATE SEQUENCE SEQ_DOC_EXE START 1000;
CREATE SEQUENCE SEQ_DOC_SIGN START 1000;
CREATE SEQUENCE SEQ_DOC_WHO START 1000;
CREATE SEQUENCE SEQ_FORUM START 1000;
CREATE SEQUENCE SEQ_FORWARD START 1000;
CREATE SEQUENCE SEQ_JOURNAL START 1000;
CREATE SEQUENCE SEQ_PRJ_EXEC START 1000;
CREATE SEQUENCE SEQ_PRJ_REF_RUBRIC START 1000;
CREATE SEQUENCE SEQ_PRJ_REF_SEND START 1000;
CREATE SEQUENCE SEQ_PRJ_RETURN START 1000;
CREATE SEQUENCE SEQ_PRJ_VISA_SIGN START 1000;
CREATE SEQUENCE SEQ_REF_CORRESP START 1000;
CREATE SEQUENCE SEQ_REF_FILE START 1000;
CREATE SEQUENCE SEQ_REF_FILE_ACCESS START 1000;
CREATE SEQUENCE SEQ_REF_FILE_EDS START 1000;
CREATE SEQUENCE SEQ_REF_LETTER START 1000;
CREATE SEQUENCE SEQ_REF_LINK START 1000;
CREATE SEQUENCE SEQ_REF_RUBRIC START 1000;
CREATE SEQUENCE SEQ_REF_SEND START 1000;
CREATE SEQUENCE SEQ_REF_SOISP START 1000;
CREATE SEQUENCE SEQ_REF_VISA START 1000;
CREATE SEQUENCE SEQ_RESOLUTION START 1000;
CREATE SEQUENCE SEQ_USER_CL START 1000;

-- The system parameters (one row, owner -99), the owner of the database and the built-in
-- administrator (user 0).
INSERT INTO SYS_PARMS (ISN_USER_OWNER, DBMS) VALUES (-99, 'POSTGRESQL');
INSERT INTO DELO_OWNER (ISN_DELO_OWNER) VALUES (1);
INSERT INTO USER_CL (ISN_LCLASSIF, CLASSIF_NAME, SURNAME_PATRON, PROTECTED, DELETED, USERTYPE,
        DELO_RIGHTS, TECH_RIGHTS, AV_SYSTEMS, IS_SECUR_ADM)
    VALUES (0, 'ADMIN', 'Администратор', 1, 0, 0, repeat('1', 52), repeat('1', 61), repeat('1', 58), 1);

-- misc: dossier numbers, system object kinds

-- Dossier numbers of a numbering department (BASE_ID is its ISN_NODE) and year: the row with
-- FLAG_MAX = 1 holds the last number given; rows with FLAG_MAX = 0 are numbers given back, used
-- again first.
CREATE FUNCTION reserve_dos_num(a_due_dep varchar, a_year integer, a_session varchar) RETURNS integer AS $$
DECLARE
    v_base varchar;
    v_num integer;
BEGIN
    SELECT CAST(ISN_NODE AS varchar) INTO v_base FROM DEPARTMENT WHERE DUE = a_due_dep;
    IF v_base IS NULL THEN
        RAISE EXCEPTION 'Не найдено подразделение %.', a_due_dep;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('DOS_NUMCREATION:' || v_base || ':' || a_year));
    SELECT MIN(CURRENT_NUMBER) INTO v_num FROM DOS_NUMCREATION
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND COALESCE(FLAG_MAX, 0) = 0;
    IF v_num IS NOT NULL THEN
        DELETE FROM DOS_NUMCREATION
            WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_num AND COALESCE(FLAG_MAX, 0) = 0;
        RETURN v_num;
    END IF;
    UPDATE DOS_NUMCREATION SET CURRENT_NUMBER = CURRENT_NUMBER + 1, USER_ID = a_session, LOCK_TIME = now()
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1
        RETURNING CURRENT_NUMBER INTO v_num;
    IF v_num IS NULL THEN
        v_num := 1;
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX, USER_ID, LOCK_TIME)
            VALUES (v_base, a_year, 1, 1, a_session, now());
    END IF;
    RETURN v_num;
END $$ LANGUAGE plpgsql;

-- Gives a dossier number back: the last number lowers the counter (and takes back the numbers
-- given back just below it), an earlier one is kept for the next reservation.
CREATE FUNCTION return_dos_num(a_due_dep varchar, a_year integer, a_num integer) RETURNS void AS $$
DECLARE
    v_base varchar;
    v_max integer;
BEGIN
    SELECT CAST(ISN_NODE AS varchar) INTO v_base FROM DEPARTMENT WHERE DUE = a_due_dep;
    IF v_base IS NULL OR a_num IS NULL OR a_num <= 0 THEN
        RETURN;
    END IF;
    PERFORM pg_advisory_xact_lock(hashtext('DOS_NUMCREATION:' || v_base || ':' || a_year));
    SELECT CURRENT_NUMBER INTO v_max FROM DOS_NUMCREATION
        WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1;
    IF v_max IS NULL OR a_num > v_max THEN
        RETURN;
    END IF;
    IF a_num < v_max THEN
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX)
            VALUES (v_base, a_year, a_num, 0) ON CONFLICT DO NOTHING;
        RETURN;
    END IF;
    DELETE FROM DOS_NUMCREATION WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND FLAG_MAX = 1;
    v_max := v_max - 1;
    WHILE v_max > 0 AND EXISTS (SELECT 1 FROM DOS_NUMCREATION
            WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_max) LOOP
        DELETE FROM DOS_NUMCREATION WHERE BASE_ID = v_base AND YEAR_NUMBER = a_year AND CURRENT_NUMBER = v_max;
        v_max := v_max - 1;
    END LOOP;
    IF v_max > 0 THEN
        INSERT INTO DOS_NUMCREATION (BASE_ID, YEAR_NUMBER, CURRENT_NUMBER, FLAG_MAX) VALUES (v_base, a_year, v_max, 1);
    END IF;
END $$ LANGUAGE plpgsql;

-- Kinds of system objects (codes of t_BrirariaObjects); Case, CaseGroup and Preview share rows.
CREATE TABLE IF NOT EXISTS BRIRARIA_OBJECT (
    ISN_BRIRARIA_OBJECTS integer NOT NULL,
    OBJECT_NAME varchar NOT NULL,
    PRIMARY KEY (ISN_BRIRARIA_OBJECTS)
);
INSERT INTO BRIRARIA_OBJECT (ISN_BRIRARIA_OBJECTS, OBJECT_NAME) VALUES (1, 'doc'), (4, 'PersonEmployee')
    ON CONFLICT DO NOTHING;

-- Rows of a dossier's contents get their key from the database when the save gives none.
CREATE SEQUENCE SEQ_DOS_DOC START 1000;
ALTER TABLE DOS_DOC ALTER COLUMN ISN_DOS_DOC SET DEFAULT nextval('seq_dos_doc');

-- documents (registration cards, numbering, file storage)
-- Contents of files kept in the database (storage group 0).
CREATE TABLE FILE_CONTENTS (
    ID varchar NOT NULL,
    CONTENTS bytea,
    PRIMARY KEY (ID)
);

-- export
-- Bodies of file signatures, read by GET_EDS_DATA (the same column as the files area's).
ALTER TABLE REF_FILE_EDS ADD COLUMN IF NOT EXISTS EDS_DATA bytea;
